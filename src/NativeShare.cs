/*
 * Opens the Android share sheet through Unity's Java bridge. It sends plain text made of the
 * message, a blank line and the url. The subject is used as the intent's subject, its title and
 * the chooser heading.
 */
using UnityEngine;

public class NativeShare
{
    //share with another subject 
    public static void Share(string subject, string message, string url)
    {
        var intentClass = new AndroidJavaClass("android.content.Intent");
        // The intent's action, type and extras are set on this object; the chooser built below
        // wraps it.
        var intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");

        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);

        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), subject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message + "\n\n" + url);

        // The chooser is started from Unity's current activity; AndroidJavaClass and
        // AndroidJavaObject only reach Java when running on Android.
        var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        var chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, subject);
        currentActivity.Call("startActivity", chooser);
    }
}
