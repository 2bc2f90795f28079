/*
 * Captures a screenshot into persistent storage and shares it, with a localized message, through
 * an Android send chooser. TakeScreenshot must have run and the file been written before Share,
 * since Share only builds the path to the saved file.
 */
using UnityEngine;

public class SocialShareComponent : MonoBehaviour
{

    string ScreenshotName = "MG_Screenshot.png"; //don't forget to add the .png extension

    public void TakeScreenshot()
    {
        Application.CaptureScreenshot(ScreenshotName);
    }

    public void Share()
    {
        // Matches where CaptureScreenshot writes a bare file name on mobile players.
        string screenShotPath = Application.persistentDataPath + "/" + ScreenshotName;

        string message = "привет";
        string link = "https://play.google.com/store/apps/details?id=com.BelbeRia.MonstersGalleryPuzzle";
        string subject;
        // Russian gets a Russian subject and message; any other language falls back to English.
        if (LanguageManager.Instance.CurrentLanguage == LanguageManager.Language.RU) {
            subject = "Отправить с помощью";
            message = "У меня новое достижение в игре #MonstersGalleryPuzzle";
        } else {
            subject = "Share this screenshot via";
            message = "I solved this level in #MonstersGalleryPuzzle";
        }

        IOS_Android_Share(message + " " + link, screenShotPath, "", subject);
    }

    public void IOS_Android_Share(string shareText, string imagePath, string url, string subject = "")
    {
        // Builds an ACTION_SEND intent carrying the PNG in EXTRA_STREAM and the text in
        // EXTRA_TEXT, then starts a chooser titled with subject from Unity's current activity.
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + imagePath);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        intentObject.Call<AndroidJavaObject>("setType", "image/png");

        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText);
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, subject);
        currentActivity.Call("startActivity", chooser);
    }
}
