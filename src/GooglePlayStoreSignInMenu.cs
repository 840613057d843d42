/*
 * Prompts the player to sign in to Google Play, fills a localized title and message, and toggles
 * the sign-in state when the player accepts.
 */
using UnityEngine;
using UnityEngine.UI;

public class GooglePlayStoreSignInMenu : BaseMenu {

    [SerializeField] private Text titleText;
    [SerializeField] private Text messageText;

    public override void Show(params object[] args) {
        base.Show(args);

        titleText.text = LanguageManager.GetText("GOOGLE_PLAY").ToUpper();
        // The {a} and {l} placeholders in the message are replaced by the bold, lowercase
        // localized words for achievements and leaderboards.
        messageText.text = LanguageManager.GetText("SIGN_IN_WITH_GOOGLE").Replace("{a}", "<b>" + LanguageManager.GetText("ACHIEVEMENTS").ToLower() + "</b>")
                                                                         .Replace("{l}", "<b>" + LanguageManager.GetText("LEADERBOARDS").ToLower() + "</b>");

        AnimateInFromCenter();
    }

    public override void Hide() {
        base.Hide();
    }

    public void OnClickExit() {
        Hide();
    }

    public void OnClickSignIn() {
        Hide();
        // The toggle is skipped when no services manager instance exists.
        if(GameServicesManager.instance != null)
            GameServicesManager.instance.ToggleSignInOut();
    }
}
