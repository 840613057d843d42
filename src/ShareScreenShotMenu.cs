/*
 * Preview menu for sharing a screenshot. Show sets the image to 400×300 on 4:3 screens and 480×270
 * otherwise. It then takes an optional message at args[0] and a sprite at args[1]. With publish
 * permission, the share button hides the menu and passes both to ScreenShotManager. Without it,
 * the button asks for permission and leaves the menu open for another press. Hide clears the
 * manager's open flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareScreenShotMenu : BaseMenu
{
    [SerializeField] private Image m_ImageToShare;

    private string m_MessageText;

    Vector2 vector16x9 = new Vector2(480, 270);
    Vector2 vector4x3 = new Vector2(400, 300);

    public override void Show(params object[] args)
    {
        base.Show(args);

        // Sizing runs before the argument check, so the image is sized even when args is null.
        if (GameManager.Instance.Is4by3())
        {
            m_ImageToShare.rectTransform.sizeDelta = vector4x3;
        }
        else
        {
            m_ImageToShare.rectTransform.sizeDelta = vector16x9;
        }

        if (args == null)
        {
            Debug.LogError("ShareScreenShotMenu has no arguments");
            return;
        }

        // Missing entries leave the previous message or sprite in place.
        if (args.Length > 0)
            m_MessageText = (string)args[0];

        if (args.Length > 1)
            m_ImageToShare.sprite = (Sprite)args[1];
    }

    public override void Hide()
    {
        Singleton<ScreenShotManager>.Instance.IsScreenshotMenuOpen = false;
        base.Hide();
    }

    public void OnClickShare()
    {
        if (Singleton<ScreenShotManager>.Instance.HasPublishPermissions())
        {
            Hide();
            Singleton<ScreenShotManager>.Instance.OnShareClicked(m_MessageText, m_ImageToShare.sprite);
        }
        else
        {
            Singleton<ScreenShotManager>.Instance.AskPublishPermissions();
        }
    }
}
