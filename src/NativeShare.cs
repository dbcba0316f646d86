/*
 * Shares a screenshot and a score message through the Android share sheet. ShareScore starts a
 * coroutine that waits for the frame to finish, captures the screen and waits a second. It then
 * builds an ACTION_SEND intent with the image and text and launches it through a chooser. A busy
 * flag stays set for the whole coroutine, including one more second after launching, so repeated
 * calls in that span are ignored.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class NativeShare : MonoBehaviour
{
    /// <summary>
    /// Realtime seconds, used both to give the capture time to be written before it is attached and
    /// to hold the busy flag after the chooser opens.
    /// </summary>
    public const float DELAY_BETWEEN_SCREENSHOT_AND_SHARE = 1f;

    public const string crossShareUrl = "http://www.studio.example/apps/lava-jumper/download/links/share/";
    public const string storeUrl = "https://play.google.com/store/apps/details?id=com.example.TheFloorIsLava";

    bool isProcessing=false;
    
    public void ShareScore(string score)
    {
        if (!isProcessing)
        {
            StartCoroutine(ShareScreenshotWithScore(score));
        }
    }
    
    readonly string ScreenshotName = "screenshot.png";
    readonly string shareScreenTitle = "Share your score";
    readonly string subject = "Lava Jumper";
    readonly string msg_prefix = "I just scored ";
    readonly string msg_suffix = " points in 'Lava Jumper'! Can you do better?";

    IEnumerator ShareScreenshotWithScore(string score)
    {
        string shareMessage = msg_prefix + score + msg_suffix;
        
        // Set before the first yield, so it is already true when StartCoroutine returns to
        // ShareScore.
        isProcessing = true;

        // Waits until the current frame has finished rendering, so the capture shows a complete
        // frame.
        yield return new WaitForEndOfFrame();
        
        // The capture is taken by file name only. The full path is built separately for the intent
        // URI and must point to the same file.
        string screenShotPath = Path.Combine(Application.persistentDataPath, ScreenshotName);
        ScreenCapture.CaptureScreenshot(ScreenshotName);
        
        yield return new WaitForSecondsRealtime(DELAY_BETWEEN_SCREENSHOT_AND_SHARE);

        // If on Android
        if (!Application.isEditor)
        {
            // Get 'intent' object
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

            // Get 'uri' object
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + screenShotPath);

            // Prepare file to be sent via intent
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            intentObject.Call<AndroidJavaObject>("setType", "image/png");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareMessage + " " + NativeShare.crossShareUrl);

            // Prepare share of 'intent' with 'activity'
            AndroidJavaClass unityActivityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject unityActivityObject = unityActivityClass.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject chooserObject = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, shareScreenTitle);

            //Start 'intent'
            unityActivityObject.Call("startActivity", chooserObject);
        }

        yield return new WaitForSecondsRealtime(DELAY_BETWEEN_SCREENSHOT_AND_SHARE);

        isProcessing = false;
    }
}
