/*
 * Shows the popup for a lost match against a notorious player. Show reads the placement, spot and
 * a won flag from the argument array, hides the elements and starts ShowMatchLost. ShowMatchLost
 * fills in fixed loss texts and a message from the player tied to the current spot, then animates
 * them in, with the continue button last. After the continue click, HideLostRoutine animates them
 * out, releases the notification lock and either opens the notorious menu or exits the match,
 * depending on the stored won flag.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EndNotoriousPokerLostPopup : BaseMenu
{
    public LanguageText title;
    public LanguageText subtitle;
    public Color winTextColor;
    public Color loseTextColor;
    public MessageObjectUI messageObj;
    public Button continueButton;

    public CanvasGroup background;
    public Image darkTop;
    public Image darkBottom;

    /// <summary>
    /// Read from args[5] in Show; decides where HideLostRoutine sends the player.
    /// </summary>
    private bool _matchWon;

    long currentAmount;
    long targetAmount;

    float timer;
    float duration;
    long chipsWonLast;
    int ticketsWonLast;
    long reputationWonLast;

    bool show;
    bool won;
    /// <summary>
    /// Argument layout matches the other end popups: placement at index 3, Spot at 4, won flag at
    /// 5; the casts throw on other types.
    /// </summary>
    public override void Show(params object[] args)
    {
        HideAll();

        NotificationManager.Instance.AddLock(name);

        int position = (int)args[3];

        Spot spot = (Spot)args[4];
        _matchWon = (bool)args[5];

        base.Show(args);

        SoundManager.Instance.PlayMusic("PokerEndLost");

        StartCoroutine(ShowMatchLost(spot, position));
    }

    void HideAll()
    {
        Color color = new Color(1f, 1f, 1f, 0f);

        continueButton.transform.localScale = Vector3.zero;

        background.alpha = 0f;
        darkTop.color = color;
        darkBottom.color = color;

        title.transform.localScale = Vector3.zero;
        subtitle.GetComponent<RectTransform>().localScale = Vector3.zero;
        // The message object is hidden through its CanvasGroup alpha, not by scale, and faded back
        // in later.
        messageObj.GetComponent<CanvasGroup>().alpha = 0f;
    }

    void Update()
    {
    }

    IEnumerator ShowMatchLost(Spot spot, int placement)
    {
        continueButton.interactable = true;
        // Looks up the notorious player by the spot id of the current match; its list position
        // selects the portrait and the lost-challenge message.
        var notoriousPlayer = NotoriousList.Instance.GetPlayer(MatchManager.Instance.CurrentMatchInfo.spotId);
        Text titleText = title.GetComponent<Text>();

        // Texts are set before the end-of-frame wait, so they are already filled in when the
        // scale-in tweens begin.
        title.ShowText("TOO_BAD_YOU_LOST", true);
        subtitle.ShowText("TRY_AGAIN", true);

        titleText.color = loseTextColor;

        messageObj.SetPlayer(notoriousPlayer.notoriousListPosition);
        messageObj.SetMessageText(NotoriousList.Instance.GetMessageKey(NotoriousList.NotoriousMessageType.CHALLENGE_USERLOST, notoriousPlayer), notoriousPlayer.notoriousListPosition);

        yield return new WaitForEndOfFrame();

        background.DOFade(1f, 0.15f);
        darkTop.DOFade(1f, 0.15f);
        darkBottom.DOFade(1f, 0.15f);

        titleText.rectTransform.DOScale(1f, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f);
        subtitle.GetComponent<RectTransform>().DOScale(1f, 0.25f).SetEase(Ease.OutBack).SetDelay(0.2f);

        // Staggers the sequence: title and subtitle first, then 0.3 s later the message fade, then
        // 0.3 s later the continue button.
        yield return new WaitForSeconds(0.3f);

        messageObj.GetComponent<CanvasGroup>().DOFade(1f, 0.4f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.3f);

        continueButton.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
    }

    string GetSuffixOf(int i)
    {
        string suffix = "";

        // Maps 1, 2 and 3 to ST, ND and RD and every other value to TH.
        if (i == 1)
        {
            suffix = LanguageManager.GetText("ST");
        }
        else if (i == 2)
        {
            suffix = LanguageManager.GetText("ND");
        }
        else if (i == 3)
        {
            suffix = LanguageManager.GetText("RD");
        }
        else
        {
            suffix = LanguageManager.GetText("TH");
        }
        return suffix;
    }

    public void OkClicked()
    {
        continueButton.interactable = false;

        SoundManager.Instance.PlaySound("ButtonClick");
        StartCoroutine(HideLostRoutine());
    }

    IEnumerator HideLostRoutine()
    {
        title.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack);
        subtitle.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack);
        continueButton.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack);
        messageObj.GetComponent<CanvasGroup>().DOFade(0f, 0.5f).SetEase(Ease.InBack);

        // Waits for the 0.5 s scale-out and fade before releasing the lock.
        yield return new WaitForSeconds(0.5f);

        NotificationManager.Instance.RemoveLock(name);
        // Reaches the notorious menu only when the current spot is a notorious spot and args[5]
        // was true; otherwise the match is exited.
        if (MatchManager.Instance.CurrentSpot.spotType == SpotType.NotoriousSpot && _matchWon)
        {
            MenuManager.Instance.Show<NotoriousMenu>(true);
        }
        else
        {
            MatchManager.Instance.ExitMatch();
        }
    }

    public override void Hide()
    {
        NotificationManager.Instance.RemoveLock(name);
        base.Hide();
    }
}
