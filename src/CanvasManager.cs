/*
 * Switches which UI canvas is visible by toggling entries of a serialized array looked up through
 * CanvasIndex, and tracks a loading-circle instance in one field. Each open method hides the game
 * canvas and shows its target, and each close method reverses that; the characters pair also
 * notifies a CharactersUIManager on the same GameObject. ShowLoadingCircle parents a new circle
 * under the first active canvas, and HideLoadingCircle destroys it and clears the field so a later
 * call can create another.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasManager : MonoBehaviour
{
    [SerializeField]
    GameObject[] canvasses;

    [SerializeField]
    GameObject LoadingCirclePrefab;

    GameObject loadingCircle;

    public void OpenCharactersCanvas()
    {
        canvasses[(int)CanvasIndex.GAME_CANVAS].SetActive(false);
        canvasses[(int)CanvasIndex.CHARACTERS_CANVAS].SetActive(true);
        GetComponent<CharactersUIManager>().OnCanvasOpened();
    }

    public void CloseCharactersCanvas()
    {
        canvasses[(int)CanvasIndex.CHARACTERS_CANVAS].SetActive(false);
        canvasses[(int)CanvasIndex.GAME_CANVAS].SetActive(true);
        GetComponent<CharactersUIManager>().OnCanvasClosed();
    }

    public void OpenUnlockCanvas()
    {
        canvasses[(int)CanvasIndex.GAME_CANVAS].SetActive(false);
        canvasses[(int)CanvasIndex.UNLOCK_CHARACTER_CANVAS].SetActive(true);
    }

    public void CloseUnlockCanvas()
    {
        canvasses[(int)CanvasIndex.UNLOCK_CHARACTER_CANVAS].SetActive(false);
        canvasses[(int)CanvasIndex.GAME_CANVAS].SetActive(true);
    }

    public void ShowLoadingCircle()
    {
        // Only one circle at a time.
        if (loadingCircle == null)
        {
            GameObject currentCanvas = GetCurrentlyEnabledCanvas();
            loadingCircle = Instantiate(LoadingCirclePrefab, currentCanvas.transform);
        }
    }

    public void HideLoadingCircle()
    {
        if (loadingCircle != null)
            Destroy(loadingCircle);
        // Cleared even when already null, so the next ShowLoadingCircle call always instantiates.
        loadingCircle = null;
    }

    private void ShowLoadingCircle(Canvas canvas)
    {
        loadingCircle = Instantiate(LoadingCirclePrefab);
        loadingCircle.transform.SetParent(canvas.transform);
        loadingCircle.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        loadingCircle.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
    }

    private GameObject GetCurrentlyEnabledCanvas()
    {
        foreach(GameObject canvas in canvasses)
        {
            // activeInHierarchy is false under an inactive parent, and the earliest active entry
            // wins.
            if (canvas.activeInHierarchy)
                return canvas;
        }
        // Reached when every canvas is inactive, so ShowLoadingCircle fails before instantiating
        // anything.
        throw new System.Exception("No enabled canvas was found");
    }
}

public enum CanvasIndex
{
    GAME_CANVAS,
    CHARACTERS_CANVAS,
    UNLOCK_CHARACTER_CANVAS,
}
