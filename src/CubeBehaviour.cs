/*
 * Moves a pillar cube and any coin on it. While the player is jumping, each cube slides 3 units
 * toward negative z in a short coroutine. A cube put in the descending state sinks continuously. A
 * coin created on the cube is parented to it, so it follows every move.
 */
using UnityEngine;
using System.Collections;

public class CubeBehaviour : MonoBehaviour {

	private static readonly float COIN_HOVER_DISTANCE = 1.4f;

	public static readonly float CUBE_DESCENDING_SPEED = 2.4f;

	private GameObject coin;

	private bool descendingState = false;

	private bool isMoving = false;

	// Update is called once per frame
	void Update () {
		// isMoving keeps more than one Move coroutine from running at once.
		if (!isMoving && GameManager.PLAYER_IS_JUMPING) {
			isMoving = true;
			StartCoroutine(Move());
		}
		if (descendingState) {
			gameObject.transform.Translate(Vector3.down * CUBE_DESCENDING_SPEED * Time.deltaTime);
		}
	}

	private IEnumerator Move() {
		Vector3 startPos = transform.position;
        Vector3 endPos = new Vector3(startPos.x, startPos.y, startPos.z - 3f);
        float timer = 0;
		while (timer < 1f && GameManager.PLAYER_IS_JUMPING) {
			// Dividing by 0.1 makes the slide take about 0.1 seconds; at 50 frames per second the
			// timer grows by 0.2 per frame and reaches 1 after five frames.
			timer += Time.deltaTime / 0.1f;
			transform.position = Vector3.Lerp(startPos, endPos, timer);
            yield return null;
		}
        transform.position = endPos;
        isMoving = false;
	}
	
	public void SetState(bool descendingState) {
		this.descendingState = descendingState;
	}

	public bool GetState() {
		return descendingState;
	}

	public void CreateCoin(GameObject fromPrefab) {
		coin = Instantiate<GameObject>(fromPrefab);
		coin.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y+COIN_HOVER_DISTANCE, 
				gameObject.transform.position.z);
		coin.transform.parent = gameObject.transform;
	}

	public bool HasCoin() {
		return coin != null;
	}

	public void DestroyCoin() {
		if (coin != null) {
			Destroy(coin);
		} else {
			throw new System.Exception("Trying to destroy a coin while this cube doesn't have one, make sure you call the 'HasCoin' function to check if this cube has a coin object");
		}
	}
}
