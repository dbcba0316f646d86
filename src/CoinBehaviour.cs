using UnityEngine;

public class CoinBehaviour : MonoBehaviour {

	private static readonly float X_AXIS_ROTATION_DEGREE = 0;
	private static readonly float Y_AXIS_ROTATION_DEGREE = 1; //rotation degree of coin per variant frame
	private static readonly float Z_AXIS_ROTATION_DEGREE = 0;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		gameObject.transform.Rotate(X_AXIS_ROTATION_DEGREE, Y_AXIS_ROTATION_DEGREE, Z_AXIS_ROTATION_DEGREE);
	}
}
