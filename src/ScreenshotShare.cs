/*
 * Captures the screen to a timestamped PNG in the app's persistent data folder and, outside the
 * editor, passes it to an Android ACTION_SEND intent. ButtonShare starts the ShareScreenshot
 * coroutine only when isProcessing shows that none is running. While the share flag or ball 20 is
 * still unset, a share grants both, saves them to PlayerPrefs, and refreshes the ShopManager that
 * was found at Start.
 */
using System.Collections;
using UnityEngine;
using System.IO;

public class ScreenshotShare : MonoBehaviour {

    ShopManager shopmgr;
    bool isProcessing = false;

    void Start()
    {
        shopmgr = GameObject.Find("ShopManager").GetComponent<ShopManager>();
    }

    public void ButtonShare()
    {
        if (!isProcessing)
        {
            StartCoroutine(ShareScreenshot());
        }
    }

    public IEnumerator ShareScreenshot()
    {
        isProcessing = true;
        
        // ReadPixels reads the rendered frame, so the coroutine waits until rendering for this
        // frame has finished.
        yield return new WaitForEndOfFrame();

        // The texture matches the screen size; e.g. a 1080x1920 screen gives a 1080x1920 RGB24
        // texture.
        Texture2D screenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);

        screenTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);

        screenTexture.Apply();

        byte[] dataToSave = screenTexture.EncodeToPNG();
        // Only the encoded PNG bytes are needed from here on, so the texture is destroyed right
        // away.
        Destroy(screenTexture);

        // The name comes from the local time with second precision, so two shares within the same
        // second target the same file name.
        string destination =
            Path.Combine(Application.persistentDataPath, System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");

        File.WriteAllBytes(destination, dataToSave);
        
        // In the editor the file is still written, but the Android Java interop calls are skipped.
        if (!Application.isEditor)
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);

            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);

            intentObject.Call<AndroidJavaObject>("setType", "image/png");

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

            currentActivity.Call("startActivity", intentObject);
        }

        isProcessing = false;

        // If either flag is missing, both are set again, so the reward and the shop refresh repeat
        // until both are stored as 1.
        if(PlayerData.bShare == 0 || PlayerData.Balls[20] == 0)
        {
            PlayerData.bShare = 1;
            PlayerPrefs.SetInt("Share", PlayerData.bShare);

            PlayerData.Balls[20] = 1;
            PlayerPrefs.SetInt("Balls_20", PlayerData.Balls[20]);

            shopmgr.ItemInfo();
            shopmgr.BallCheck();
            Global.CheckAllBalls();
        }
    }
}
