/*
 * Shows the popup for a won poker match and hands out its rewards. Show reads the chips,
 * reputation, tickets, placement, spot and won flag from the argument array. ShowMatchWon sets the
 * title and subtitle, shows a holder for each reward above zero and counts the chip total up frame
 * by frame in Update. When no reputation is won, the popup shows a reason or a daily challenge
 * countdown, which SetTimer keeps current from TimeManager ticks. OkClicked starts HideWonRoutine,
 * which flies the reward particles to their targets and waits for the reputation level animation
 * event. It then opens the notorious menu or exits the match, and finally hides itself.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EndPokerPopup : BaseMenu
{
    public LanguageText title;
    public LanguageText subtitle;
    public LanguageText noReputationWonText;
    public Color winTextColor;
    public Color loseTextColor;
    public Text chipsWonText;
    public Text ticketsWonText;
    public Text reputationWonText;
    public GameObject chipHolder, ticketHolder, reputationHolder;
    public TicketRewardImages ticketRewardImages;
    public ChipRewardImages chipRewardImages;
    public ParticleSystem chipsSparkleParticles;
    public UIReputationReward repReward;
    public Button continueButton;

    public CanvasGroup background;
    public Image darkTop;
    public Image darkBottom;

    private bool _matchWon;

    /// <summary>
    /// targetAmount is the chip total the count-up ends on.
    /// </summary>
    long currentAmount;
    long targetAmount;

    /// <summary>
    /// timer and duration drive CountUp; duration also sets the reputation animation length and the
    /// wait before the continue button.
    /// </summary>
    float timer;
    float duration;
    long chipsWonLast;
    int ticketsWonLast;
    long reputationWonLast;

    /// <summary>
    /// While set, Update calls CountUp each frame; CountUp clears it on reaching the target.
    /// </summary>
    bool show;
    bool won;
    /// <summary>
    /// Set by the full-level-animation event; HideWonRoutine waits on it, then clears it for the
    /// next use.
    /// </summary>
    private bool m_ReputationUpdated = false;

    DailyChallengeData data;
    private Coroutine hideRoutine;

    private void Awake() {
        // Cached once; SetTimer reads its cooldown end time and challenge index.
        data = DailyChallengeManager.Instance.GetDailyChallengeData();
    }

    private void OnEnable()
    {
        // Subscribed on enable and removed on disable, so SetTimer and the level-animation flag
        // react only while the popup is active.
        TimeManager.OnTimeValueUpdated += SetTimer;
        GameEvents.OnFullLevelAnimationCompleted += OnFullLevelAnimationCompleted;
    }

    private void OnDisable()
    {
        chipRewardImages.Reset();
        TimeManager.OnTimeValueUpdated -= SetTimer;
        GameEvents.OnFullLevelAnimationCompleted -= OnFullLevelAnimationCompleted;
    }

    private void OnFullLevelAnimationCompleted()
    {
        Debug.Log("[EndPokerPopup] OnFullLevelAnimationCompleted");
        m_ReputationUpdated = true;
    }

    public override void Show(params object[] args)
    {
        HideAll();

        NotificationManager.Instance.AddLock(name);

        // Argument layout: 0 long chips, 1 float reputation, 2 int tickets, 3 int placement, 4
        // Spot, 5 bool won; reputation is later truncated to int, so 2.9 becomes 2.
        long chipsWon = (long) args[0];
        float reputationWon = (float)args[1];

        int ticketsWon = (int) args[2];
        int position = (int) args[3];

        Spot spot = (Spot) args[4];
        _matchWon = (bool) args[5];

        chipHolder.SetActive(false);
        ticketHolder.SetActive(false);
        reputationHolder.SetActive(false);

        base.Show(args);

        // For anything but a daily challenge, the countdown handler is removed again, so tick
        // events do not overwrite the no-reputation text.
        if (spot.spotType != SpotType.DailyChallengeSpot) {
            TimeManager.OnTimeValueUpdated -= SetTimer;
        }
            

        SoundManager.Instance.PlayMusic("PokerEndWon");
        StartCoroutine(ShowMatchWon(spot, position, chipsWon, ticketsWon, (int)reputationWon));
    }

    void HideAll()
    {
        Color color = new Color(1f, 1f, 1f, 0f);

        chipsWonText.color = color;
        ticketsWonText.color = color;
        reputationWonText.color = color;
        ticketsWonText.color = color;
        repReward.image.color = color;

        continueButton.transform.localScale = Vector3.zero;

        background.alpha = 0f;
        darkTop.color = color;
        darkBottom.color = color;

        title.transform.localScale = Vector3.zero;
        subtitle.GetComponent<RectTransform>().localScale = Vector3.zero;
        noReputationWonText.transform.localScale = Vector3.zero;
    }

    IEnumerator ShowMatchWon(Spot spot, int placement, long chipsWon, int ticketsWon, int reputationWon)
    {
        continueButton.interactable = true;
        Text titleText = title.GetComponent<Text>();

        yield return new WaitForEndOfFrame();

        background.DOFade(1f, 0.15f);
        darkTop.DOFade(1f, 0.15f);
        darkBottom.DOFade(1f, 0.15f);

        var suffixFontSize = titleText.fontSize - (titleText.fontSize / 3);

        // The placement title such as "3rd" is used for main spots and for spots completable
        // without gold; any other spot gets a plain win title.
        if (spot.spotType == SpotType.MainSpot || MatchManager.Instance.CanCompleteMainSpotWithoutGold(spot))
        {
            title.ShowText("GREAT_X_PLACE", true, "", placement.ToString(), "<size=" + suffixFontSize + ">" + GetSuffixOf(placement) + "</size>"); 
        }
        else
        {
            title.ShowText("GREAT_YOU_WON", true);
        }

        subtitle.ShowText("CLAIM_PRIZE", false);

        // For main spots in clusters below 6, names the next region, e.g. clusterId 4 gives
        // "REGION_5". The subtitle is cleared instead when the spot can be completed without gold
        // and was already completed.
        if(spot.spotType == SpotType.MainSpot && spot.matchInfo.clusterId < 6)
        {
            var nextRegionName = LanguageManager.GetText("REGION_" + (spot.matchInfo.clusterId + 1));

            if (MatchManager.Instance.CanCompleteMainSpotWithoutGold(spot))
            {
                if (!spot.mainSpotAlreadyCompleted)
                {
                    subtitle.ShowText("UNLOCKED_CLUSTER", true, "", nextRegionName);
                }
                else
                {
                    subtitle._textField.text = "";
                }
            }
            else
            {
                subtitle.ShowText("UNLOCKED_CLUSTER", true, "", nextRegionName);
            }
        }

        titleText.color = winTextColor;
        titleText.rectTransform.DOScale(1f, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f);
        subtitle.GetComponent<RectTransform>().DOScale(1f, 0.25f).SetEase(Ease.OutBack).SetDelay(0.2f);

        if(chipsWon > 0)
        {
            chipHolder.SetActive(true);
            chipRewardImages.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);

            // Starts the count-up towards the chip total over one second; CountUp then updates the
            // label each frame.
            targetAmount = chipsWon;
            chipRewardImages.Show(targetAmount);

            chipsWonLast = chipsWon;
            duration = 1;
            show = true;
            chipsWonText.DOFade(1f, 0.33f);
        }
        else
        {
            chipsWonLast = 0;
        }

        if(ticketsWon > 0)
        {
            ticketRewardImages.transform.localScale = Vector3.one;
            ticketHolder.SetActive(true);
            ticketsWonText.text = ticketsWon + " " + LanguageManager.GetText("TICKETS");
            ticketsWonText.DOFade(1f, 0.33f);
            ticketsWonLast = ticketsWon;
            ticketRewardImages.Animate(ticketsWon, 1);
        }
        else
        {
            ticketsWonLast = 0;
        }

        // When no reputation was won, the first matching case picks the text. A nonzero stored
        // finish position lower than this placement explains the miss. A daily challenge shows its
        // countdown instead. Anything else falls through to the same-trophy message.
        if(reputationWon > 0)
        {
            reputationHolder.SetActive(true);
            reputationWonLast = reputationWon;

            repReward.textField.DOFade(1f, 0.33f);
            repReward.image.DOFade(1f, 0.33f);
            repReward.Show(reputationWon, duration);
        }
        else if (spot.data.finishedAtPosition < placement && spot.data.finishedAtPosition != 0 && spot.spotType != SpotType.DailyChallengeSpot)
        {
            noReputationWonText.transform.DOScale(1f, 0.25f).SetEase(Ease.OutBack).SetDelay(0.2f);
            noReputationWonText.ShowText("NO_REPUTATION_WON");
        }
        else if (spot.spotType == SpotType.DailyChallengeSpot)
        {
            SetTimer();
            noReputationWonText.transform.DOScale(1f, 0.25f).SetEase(Ease.OutBack).SetDelay(0.2f);
        }
        else
        {
            noReputationWonText.transform.DOScale(1f, 0.25f).SetEase(Ease.OutBack).SetDelay(0.2f);
            noReputationWonText.ShowText("NO_REPUTATION_WON_SAME_TROPHY");
            reputationWonLast = 0;
        }

        // The continue button waits for the count-up duration plus half a second.
        yield return new WaitForSeconds(duration + 0.5f);
        continueButton.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
    }

    private void SetTimer() {
        // Before the cooldown ends, shows the remaining seconds in red. After it, a challenge
        // index of 0 reads as all challenges done; any other index reads as the next challenge
        // being available.
        if (TimeManager.Instance.RealTime <= data.cooldownEndTime) {
            var leftCD = data.cooldownEndTime - TimeManager.Instance.RealTime;
            noReputationWonText.GetComponent<Text>().text = LanguageManager.GetText("CHALLENGE_AVAILABLE_IN")+" <color=#F5184B>" + UITools.FormatTimeSeconds(leftCD) + "</color>";
        }
        else {
            if (data.challengeIndex == 0) {
                noReputationWonText.GetComponent<Text>().text = LanguageManager.GetText("CHALLENGES_COMPLETED");
            }
            else {
                noReputationWonText.GetComponent<Text>().text = LanguageManager.GetText("NEXT_CHALLENGE_AVAILABLE");
            }
        }
    }

    void Update()
    {
        if (show)
            CountUp();
    }

    void CountUp()
    {
        // Linear count-up clamped at the end. For example, a target of 1000 over duration 1 shows
        // 400 after 0.4 s. Once the percentage is clamped to 1, current equals the target exactly,
        // which adds the particles and stops the count.
        timer += Time.deltaTime;

        float percentage = timer / duration;
        if (percentage > 1)
            percentage = 1;

        long current = (long)(targetAmount * (double)percentage);
        chipsWonText.text = UITools.ShortFormatNumber(current) + " " + LanguageManager.GetText("CHIPS");

        if(current == targetAmount)
        {
            chipRewardImages.AddParticles();

            show = false;
            timer = 0;
        }
    }

    string GetSuffixOf(int i)
    {
        string suffix = "";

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
        hideRoutine = StartCoroutine(HideWonRoutine());

        // Releases any queued reputation animations; their completion raises the event that
        // HideWonRoutine waits for.
        GameEvents.CanPlayQueuedReputationAnimations();
    }

    IEnumerator HideWonRoutine()
    {   
        title.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack);
        subtitle.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack);
        continueButton.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack);
        chipRewardImages.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack);
        noReputationWonText.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack);

        // Staggers the exit: elements shrink, chips fly off after 0.1 s, tickets 0.33 s later,
        // using the amounts stored when shown.
        yield return new WaitForSeconds(0.1f);

        if (chipsWonLast > 0)
        {
            chipRewardImages.MoveParticles(ParticleTarget.Chips, chipsWonLast);
            chipsWonText.DOFade(0f, 0.5f);
        }
        ticketRewardImages.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack);

        yield return new WaitForSeconds(0.33f);

        if (ticketsWonLast > 0)
        {
            ticketRewardImages.MoveParticles(ParticleTarget.Tickets, ticketsWonLast);
            ticketsWonText.DOFade(0f, 0.5f);
        }

        Debug.Log("EndPokerPopup =>> " + MatchManager.Instance.CurrentSpot.spotType);

        // A daily challenge waits a fixed 1.5 s. Other spots hide the reputation reward and do not
        // continue until OnFullLevelAnimationCompleted has set the flag.
        if(MatchManager.Instance.CurrentSpot.spotType == SpotType.DailyChallengeSpot) {
            yield return new WaitForSeconds(1.5f);
        }
        else {
            if (reputationWonLast > 0)
            {
                repReward.Hide(1f, true);
            }

            yield return new WaitUntil(() => m_ReputationUpdated);
            m_ReputationUpdated = false;
            yield return new WaitForSeconds(0.3f);
        }

        // Opens the notorious menu only for a notorious spot whose args[5] was true; every other
        // case exits the match.
        if (MatchManager.Instance.CurrentSpot.spotType == SpotType.NotoriousSpot && _matchWon)
        {
            MenuManager.Instance.Show<NotoriousMenu>(true);
        }
        else
        {
            MatchManager.Instance.ExitMatch();
        }

        // Stored reward amounts are cleared before the final 0.6 s wait and the call to Hide.
        chipsWonLast = 0;
        ticketsWonLast = 0;
        reputationWonLast = 0;

        yield return new WaitForSeconds(0.6f);
        Hide();
    }

    public override void Hide()
    {
        // Releases the notification lock taken in Show and drops the stored routine handle before
        // the base hide.
        NotificationManager.Instance.RemoveLock(name);
        hideRoutine = null;
        base.Hide();
    }
}
