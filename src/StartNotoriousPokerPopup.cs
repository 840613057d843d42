/*
 * Fills and shows the intro popup for a match against a notorious player. Whenever it is enabled
 * in the "Poker" scene, it reads the current spot from MatchManager and looks up the opponent by
 * the match's spotId. It then sets both avatars, the laurel sprite, the localized titles and the
 * three reward displays. Closing it tells PokerEventHandler to continue before the menu hides.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StartNotoriousPokerPopup : BaseMenu {

    public Text title;
    public Text subTitle;
    [Header("Animation")]
    public CanvasGroup background;
    public Image blackOverlayTop;
    public Image blackOverlayBottom;
    [Space]
    public CanvasGroup avatars;
    public Image avatarYou;
    public Image avatarNotorious;
    public Image[] laurels;

    [Space]
    public RectTransform rewards;
    public UIChipReward chipReward;
    public UITicketReward ticketReward;
    public UIReputationReward reputationReward;

    public override void Show(params object[] args) {
        base.Show(args);
    }

    private void OnEnable() {
        // Init runs on every enable, but only when the "Poker" scene is active, because it needs a
        // current match spot.
        if (SceneLoader.Instance.GetActiveScene().name == "Poker") {
            Init();
        }
    }

    void Init() {
        Spot currentSpot = MatchManager.Instance.CurrentSpot;
        MatchInfo matchInfo = currentSpot.matchInfo;
        NotoriousPlayer notoriousPlayer = NotoriousList.Instance.GetPlayer(matchInfo.spotId);

        avatarYou.sprite = PlayerManager.Instance.UserAvatar;
        avatarNotorious.sprite = notoriousPlayer.avatar;
        // Every laurel image gets the same sprite, chosen by the opponent's position in the list.
        foreach (Image laurel in laurels) {
            laurel.sprite = NotoriousList.Instance.GetLaurelForIndex(notoriousPlayer.notoriousListPosition);
        }

        title.text = LanguageManager.GetText("NOTORIOUS_MATCH").ToUpper();
        string playerName = notoriousPlayer.playerName;
        // Builds the subtitle as localized "YOU", "VERSUS" and then the opponent's name, with the
        // first and last parts in upper case.
        subTitle.text = LanguageManager.GetText("YOU").ToUpper() + " " + LanguageManager.GetText("VERSUS") + " " + playerName.ToUpper();

        chipReward.Show(MatchManager.Instance.GetChipsPrize(currentSpot, 1), "");
        ticketReward.Show(MatchManager.Instance.GetTicketPrize(currentSpot, 1));
        reputationReward.Show(MatchManager.Instance.GetReputationPrize(currentSpot, 1), 0f);
    }

    public override void Hide() {
        // Continue runs before base.Hide, so anything the game was waiting on for this popup
        // resumes even when Hide is called directly.
        PokerEventHandler.Continue();
        base.Hide();
    }

    /// <summary>
    /// A parameterless public entry point that just calls Hide.
    /// </summary>
    public void HidePanel() {
        Hide();
    }
}
