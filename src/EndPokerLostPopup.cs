/*
 * Shows the end-of-match screen after the user loses a poker match. Show collapses or fades out
 * every element, takes a notification lock under the object's name and starts ShowMatchLost, which
 * tweens the elements back in and fills the texts. For a daily challenge spot the info line
 * reports the replay cooldown, and SetTimer refreshes it on each TimeManager update while the
 * popup is enabled. For other spots the title gives the user's finishing place with a localized
 * ordinal suffix. The continue button scales everything out, releases the lock and exits the
 * match; Hide also releases the lock.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EndPokerLostPopup : BaseMenu
{
    public LanguageText title;
    public LanguageText subtitle;
    public LanguageText info;
    public Color winTextColor;
    public Color loseTextColor;
    public Button continueButton;
    public CanvasGroup background;
    public Image darkTop;
    public Image darkBottom;

    private long currentAmount;
    private long targetAmount;
    private float timer;
    private float duration;
    private long chipsWonLast;
    private int ticketsWonLast;
    private long reputationWonLast;
    private bool show;
    private bool won;
    /// <summary>
    /// Fetched once in Awake; SetTimer reads its cooldownEndTime on every time update.
    /// </summary>
    private DailyChallengeData data;

    private void Awake()
    {
        data = DailyChallengeManager.Instance.GetDailyChallengeData();
    }

    private void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable, so the cooldown text only refreshes while the
        // popup is active.
        TimeManager.OnTimeValueUpdated += SetTimer;
    }

    private void OnDisable()
    {
        TimeManager.OnTimeValueUpdated -= SetTimer;
    }

    public override void Show(params object[] args)
    {
        // Runs first so every animated element starts at zero scale or zero alpha before
        // ShowMatchLost tweens it back in.
        HideAll();
        
        // Keyed by the GameObject name; both HideLostRoutine and Hide remove it under the same
        // name.
        Singleton<NotificationManager>.Instance.AddLock(name);
        // Show expects at least five arguments, with a boxed int placement at index 3 and a Spot
        // at index 4; any other type there makes the cast throw.
        int placement = (int)args[3];
        Spot spot = (Spot)args[4];
        base.Show(args);

        SoundManager.Instance.PlayMusic("PokerEndLost");
        StartCoroutine(ShowMatchLost(spot, placement));
    }

    private void HideAll()
    {
        // Transparent white. DOFade later animates only the alpha, so the dark bars end fully
        // opaque with a white tint.
        Color hidden = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        continueButton.transform.localScale = Vector3.zero;
        background.alpha = 0;
        darkTop.color = hidden;
        darkBottom.color = hidden;
        title.transform.localScale = Vector3.zero;
        subtitle.GetComponent<RectTransform>().localScale = Vector3.zero;
        info.transform.localScale = Vector3.zero;
    }

    private IEnumerator ShowMatchLost(Spot spot, int placement)
    {
        continueButton.interactable = true;
        Text titleText = title.GetComponent<Text>();
        
        yield return new WaitForEndOfFrame();

        // Timing: the background and bars fade in over 0.15 s, the title pops at 0.15 s, the
        // subtitle and info at 0.20 s, and the continue button after a further 0.3 s wait.
        background.DOFade(1.0f, 0.15f);
        darkTop.DOFade(1.0f, 0.15f);
        darkBottom.DOFade(1.0f, 0.15f);

        titleText.rectTransform.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f);
        // Two thirds of the title size using integer division, e.g. fontSize 40 gives 40 - 13 =
        // 27, used to shrink the ordinal suffix.
        float defaultSmallFontSize = titleText.fontSize - titleText.fontSize / 3;
        subtitle.GetComponent<RectTransform>().DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.20f);

        if (spot.spotType == SpotType.DailyChallengeSpot)
        {
            info.transform.DOScale(1, 0.25f).SetEase(Ease.OutBack).SetDelay(0.2f);
            titleText.text = LanguageManager.GetText("TOO_BAD_YOU_LOST");
            subtitle.GetComponent<Text>().text = LanguageManager.GetText("BETTER_LUCK_NEXT_TIME");
            SetTimer();
        }
        else
        {
            if (placement == -1)
            {
                // A placement of -1 falls back to the match's player count, which is the last
                // place.
                placement = Singleton<MatchManager>.Instance.CurrentMatchInfo.players;
            }
            // For placement 2 with a 27 size this passes "2" and the ND text wrapped in a size tag
            // of 27.
            title.ShowText("TOO_BAD_X_PLACE", true, "", placement.ToString(), "<size=" + defaultSmallFontSize + ">" + GetSuffixOf(placement) + "</size>");
            // Fourth place in a match of more than five players gets the SO_CLOSE subtitle instead
            // of TRY_AGAIN.
            if (placement == 4 && spot.matchInfo.players > 5)
            {
                subtitle.ShowText("SO_CLOSE", true);
            }
            else
            {
                subtitle.ShowText("TRY_AGAIN", true);
            }
            // Matches of three or fewer players overwrite both texts with the generic loss
            // message, so no place is shown there.
            if (spot.matchInfo.players <= 3)
            {
                title.ShowText("TOO_BAD_YOU_LOST", true);
                subtitle.ShowText("TRY_AGAIN", true);
            }
        }

        titleText.color = loseTextColor;

        yield return new WaitForSeconds(0.3f);

        continueButton.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack);
    }

    private void SetTimer()
    {
        // The comparison includes equality, so at the exact end time the text still shows a zero
        // countdown rather than CHALLENGE_AVAILABLE.
        if (Singleton<TimeManager>.Instance.RealTime <= data.cooldownEndTime)
        {
            // Seconds left, e.g. cooldownEndTime 1000 and RealTime 940 give 60.
            int timer = data.cooldownEndTime - Singleton<TimeManager>.Instance.RealTime;
            info.GetComponent<Text>().text = LanguageManager.GetText("REPLAY_CHALLENGE") + " <color=#F5184B>" + UITools.FormatTimeSeconds(timer) + "</color>";
        }
        else
        {
            info.GetComponent<Text>().text = LanguageManager.GetText("CHALLENGE_AVAILABLE");
        }
    }

    private string GetSuffixOf(int i)
    {
        string suffix = "";
        // Only 1, 2 and 3 get special suffixes; every other value, including 11, 12, 13, 21 and
        // 22, gets the TH text.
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
        // Disabling the button stops repeated clicks during the 0.5 s scale-out from starting
        // HideLostRoutine again.
        continueButton.interactable = false;
        SoundManager.Instance.PlaySound("ButtonClick");
        StartCoroutine(HideLostRoutine());
    }

    private IEnumerator HideLostRoutine()
    {
        title.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);
        subtitle.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);

        continueButton.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);

        info.transform.DOScale(0, 0.5f).SetEase(Ease.InBack);

        // The wait matches the 0.5 s scale-out, so the lock is released and the match exited only
        // after the elements have collapsed.
        yield return new WaitForSeconds(0.5f);
        Singleton<NotificationManager>.Instance.RemoveLock(this.name);
        Singleton<MatchManager>.Instance.ExitMatch();
    }

    public override void Hide()
    {
        // Leaving by this route also releases the lock taken in Show.
        Singleton<NotificationManager>.Instance.RemoveLock(name);
        base.Hide();
    }
}
