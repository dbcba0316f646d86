/*
 * Moves the main camera between three fixed viewpoints, for gameplay, the characters screen and
 * the character-unlock scene, by writing a stored position and rotation onto Camera.main. Start
 * applies the game view.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    /// <summary>
    /// Each viewpoint is a position here paired with a rotation below, and both must change
    /// together to keep a view framed.
    /// </summary>
    private static readonly Vector3 CAMERA_GAME_POS = new Vector3(11.5f, 29.03f, 6.3f);
    private static readonly Vector3 CAMERA_CHARACTERS_POS = new Vector3(55f, 35.4f, 0f);
    private static readonly Vector3 CAMERA_UNLOCKER_POS = new Vector3(55f, 10f, -13f);

    private static readonly Quaternion CAMERA_GAME_ROT = Quaternion.Euler(46.5f, 320.92f, -1.8f);
    private static readonly Quaternion CAMERA_CHARACTERS_ROT = Quaternion.Euler(27.184f, 0f, 0f);
    private static readonly Quaternion CAMERA_UNLOCKER_ROT = Quaternion.Euler(27.184f, 0f, 0f);

    // Start is called before the first frame update
    void Start()
    {
        ShowCamera(CameraIndex.GAME_CAMERA);
    }

    public void ShowCamera(CameraIndex cameraIndex)
    {
        // An index outside the three cases leaves the camera where it is.
        switch (cameraIndex)
        {
            case CameraIndex.GAME_CAMERA:
                Camera.main.transform.position = CAMERA_GAME_POS;
                Camera.main.transform.rotation = CAMERA_GAME_ROT;
                break;
            case CameraIndex.CHARACTERS_CAMERA:
                Camera.main.transform.position = CAMERA_CHARACTERS_POS;
                Camera.main.transform.rotation = CAMERA_CHARACTERS_ROT;
                break;
            case CameraIndex.UNLOCK_CHARACTER_CAMERA:
                Camera.main.transform.position = CAMERA_UNLOCKER_POS;
                Camera.main.transform.rotation = CAMERA_UNLOCKER_ROT;
                break;
        }
    }
}
