/*
 * Captures the game view, or takes a given sprite, shows it in ShareScreenShotMenu, and posts it
 * with a message to the user's Facebook photos through the Facebook SDK. Static events tell
 * listeners about the share click, a completed publish-permission login and the finished upload.
 * ShowPopup starts the flow, and OnShareClicked runs the upload for a chosen message and sprite.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;

public class ScreenShotManager : Singleton<ScreenShotManager>
{
    public static System.Action<bool> OnFBShareClicked;
    public static System.Action OnFBShareLogin;
    public static System.Action OnFBShareUploaded;

    Sprite m_ScreenShotSprite;

    Texture2D prevScenarioScreen;

    List<Camera> camerasToMerge = new List<Camera>();

    bool m_ScreenshotMenuIsOpen = false;
    public bool IsScreenshotMenuOpen { get { return m_ScreenshotMenuIsOpen; } set { m_ScreenshotMenuIsOpen = value; } }
    public bool HasPublishPermissions()
    {
        if (AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Raises OnFBShareClicked with false, which tells this permission request apart from the true
    /// raised by an actual share, then asks for publish_actions.
    /// </summary>
    public void AskPublishPermissions()
    {
        if (OnFBShareClicked != null)
            OnFBShareClicked(false);

        var perms = new List<string> { "publish_actions" };
        FB.LogInWithPublishPermissions(perms, LoginCallback);
    }

    void LoginCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            if (OnFBShareLogin != null)
                OnFBShareLogin();

            Debug.Log("ScreenShotManager; User login succeeded");
        }
        else
        {
            Debug.Log("ScreenShotManager; User login failed; cancelled:" + result.Cancelled + ", error:" + result.Error);
        }
    }

    /// <summary>
    /// Renders the main camera, then the camera tagged UICam, into one render texture so that the
    /// interface is drawn over the world, restoring each camera's own target afterwards. The pixels
    /// are copied into a screen-sized RGB texture while that render texture is active, and the
    /// previous active texture is then put back.
    /// </summary>
    void TakeScreenshot(string message)
    {
        int resWidth = Screen.width;
        int resHeight = Screen.height;

        Texture2D texture2D = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
        RenderTexture renderTexture = new RenderTexture(texture2D.width, texture2D.height, 24);
        RenderTexture oldRenderTexture = null;

        camerasToMerge.Add(Camera.main);
        camerasToMerge.Add(GameObject.FindGameObjectWithTag("UICam").GetComponent<Camera>());
        Debug.Log(camerasToMerge.Count);
        for (int i = 0; i < camerasToMerge.Count; i++)
        {

            Camera cam = camerasToMerge[i];
            oldRenderTexture = cam.targetTexture;
            cam.targetTexture = renderTexture;
            cam.Render();
            cam.targetTexture = oldRenderTexture;
        }

        RenderTexture previousActive = RenderTexture.active;
        RenderTexture.active = renderTexture;
        texture2D.ReadPixels(new Rect(0, 0, texture2D.width, texture2D.height), 0, 0);
        texture2D.Apply();
        RenderTexture.active = previousActive;
        Destroy(renderTexture);

        prevScenarioScreen = texture2D;
        m_ScreenShotSprite = Sprite.Create(prevScenarioScreen, new Rect(0f, 0f, prevScenarioScreen.width, prevScenarioScreen.height), new Vector2(0.5f, 0.5f));

        MenuManager.Instance.Show<ShareScreenShotMenu>(message, m_ScreenShotSprite);

        // Emptying the list stops the next capture from rendering the same cameras twice.
        camerasToMerge.Clear();
    }

    public void OnShareClicked(string message, Sprite sprite)
    {
        if (OnFBShareClicked != null)
            OnFBShareClicked(true);

        StartCoroutine(ShareScreenShot(message, sprite));
    }

    IEnumerator ShareScreenShot(string message, Sprite sprite)
    {
        yield return new WaitForEndOfFrame();

        byte[] imageData;

        imageData = sprite.texture.EncodeToPNG();

        var wwwForm = new WWWForm();
        // Sends the PNG as the image field and the text as the message field of a POST to the
        // Graph API me/photos edge.
        wwwForm.AddBinaryData("image", imageData, "screenshot.png");
        wwwForm.AddField("message", message);

        FB.API("me/photos", HttpMethod.POST, ShareScreenShotCallback, wwwForm);
    }

    public void ShowPopup(string message, bool isPreSetImage = false, Sprite preSetImage = null)
    {
        // The flag stays set until it is changed through IsScreenshotMenuOpen.
        m_ScreenshotMenuIsOpen = true;

        if(isPreSetImage)
        {
            m_ScreenShotSprite = preSetImage;
            MenuManager.Instance.Show<ShareScreenShotMenu>(message, m_ScreenShotSprite);
        }
        else
        {
            TakeScreenshot(message);
        }
    }

    /// <summary>
    /// Raises the upload event and shows the confirmation without reading result.
    /// </summary>
    private void ShareScreenShotCallback(IResult result)
    {
        if (OnFBShareUploaded != null)
            OnFBShareUploaded();

        MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText("UPLOADED").ToUpper(), LanguageManager.GetText("UPLOADED_TO_FACEBOOK"));
    }
}
