/*
 * Version lock dialog. Show fills the title, message and button text from its arguments and
 * animates the dialog in. The button opens the store page for the current build platform, or the
 * website for any other platform.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionLockMenu : BaseMenu
{
    public Text titleText;
    public Text messageText;
    public Text buttonText;

    public override void Show(params object[] args)
    {
        base.Show(args);
        // Only an explicitly null array reaches this branch; the menu is then shown with its text
        // left unchanged.
        if (args == null)
        {
            Debug.LogError("VersionLockMenu has no arguments");
            return;
        }
        // Each argument is cast to string in order, so at least three string arguments are
        // expected.
        titleText.text = (string)args[0];
        messageText.text = (string)args[1];
        buttonText.text = (string)args[2];
        AnimateInFromCenter();
    }

    public void OnClickedButton()
    {
        string url = "";
        switch (GameManager.Instance.buildPlatform)
        {
            
            case BuildPlatform.GooglePlay:
                url = GameConfig.PLAY_STORE_URL;
                break;
            case BuildPlatform.iOS:
                url = GameConfig.APP_STORE_URL;
                break;
            case BuildPlatform.Steam:
                url = GameConfig.STEAM_URL;
                break;
            case BuildPlatform.Gameroom:
                url = GameConfig.GAMEROOM_URL;
                break;
            default:
                url = GameConfig.WEBSITE;
                break;
        }
        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }
    }
}
