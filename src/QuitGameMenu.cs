/*
 * Quit confirmation popup that shows a separate message when the active scene is Poker. No hides
 * it and invokes the static OnQuitGameMenuNoClicked delegate, which needs a subscriber because it
 * is called without a null check. Yes hides it and ends the app by killing the current process.
 */
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;

public class QuitGameMenu : BaseMenu
{
    public delegate void OnNoClicked();

    public static OnNoClicked OnQuitGameMenuNoClicked;

    public Text titleText;
    public Text subtitleText;

    public override void Show(params object[] args)
    {
        base.Show(args);
        titleText.text = LanguageManager.GetText("QUIT_GAME");

        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Poker")
        {
            subtitleText.text = LanguageManager.GetText("QUIT_GAME_CONTENT_POKER");
        }
        else
        {
            subtitleText.text = LanguageManager.GetText("QUIT_GAME_CONTENT");
        }

        AnimateInFromCenter();
    }

    public void NoClicked()
    {
        Hide();
        OnQuitGameMenuNoClicked();
    }

    public void YesClicked()
    {
        Hide();
        CloseApplication();
    }

    private void CloseApplication()
    {
        Process.GetCurrentProcess().Kill();
    }
}
