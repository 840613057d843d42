/*
 * Drives the spin progress screen. On Awake it caches SpinnerManager's progress data. Show fills
 * the countdown and subtitle from that data and starts a staggered intro animation. While enabled
 * outside the StartScreen scene, each TimeManager tick rewrites the countdown. The spin button
 * opens the free spinner when the button state is Active and the spin shop otherwise, and the
 * remind-me toggle schedules or cancels the bonus spin notification through SpinnerManager.
 */
using System.Collections;
using System.Collections.Generic;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SpinProgressMenu : BaseMenu
{
    public Text subTitle;
    public Text nextSpinText;
    public GameObject titles;
    public SpinProgress spinProgress;
    public RectTransform chipsLeft;
    public RectTransform chipsRight;
    public GameObject bottomTexts;
    public Button spinNowButton;
    public Toggle remindMeToggle;
    public GameObject remindMeHolder;

    [SerializeField] private RectTransform m_LayoutGroup;
    [SerializeField] private RectTransform[] m_chipsOnSide;
    /// <summary>
    /// Taken from SpinnerManager in Awake; Show and UpdateTime read cooldownEndTime and index from
    /// it.
    /// </summary>
    private SpinnerProgressData data;

    public void Awake()
    {
        data = Singleton<SpinnerManager>.Instance.progressData;
        remindMeHolder.SetActive(true);
    }

    private void OnEnable()
    {
        // In the StartScreen scene the tick subscription is skipped, so the countdown there is
        // only written by Show.
        if (SceneManager.GetActiveScene().name == "StartScreen") { return; }

        TimeManager.OnTimeValueUpdated += OnTimeValueUpdated;
    }

    private void OnTimeValueUpdated()
    {
        UpdateTime();
    }

    private void UpdateTime()
    {
        // Remaining time is cooldownEndTime minus RealTime, e.g. 1000 - 940 gives 60 seconds;
        // outside the Cooldown state nextSpin stays 0 and a zero countdown is shown.
        var nextSpin = 0;

        if (Singleton<SpinnerManager>.Instance.spinButtonState == SpinState.Cooldown)
        {
            nextSpin = data.cooldownEndTime - Singleton<TimeManager>.Instance.RealTime;
            nextSpinText.text = LanguageManager.GetText("NEXT_SPIN_TIME").Replace("{timeleft}", UITools.FormatTimeSeconds(nextSpin));
        }
        else
        {
            nextSpinText.text = LanguageManager.GetText("NEXT_SPIN_TIME").Replace("{timeleft}", UITools.FormatTimeSeconds(nextSpin));
        }
    }

    public override void Show(params object[] args)
    {
        // The toggle is synced before showing; OnClickToggleRemindMe returns when the toggle
        // already matches this state, so the assignment schedules nothing.
        remindMeToggle.isOn = Singleton<LocalNotificationManager>.Instance.IsNotificationActive(LocalNotificationType.BONUS_SPIN);
        base.Show(args);


        if (gameObject.activeSelf)
        {
            StartCoroutine(Animate());
        }


        // Once the cooldown has passed, the text keeps its previous value here until the next
        // tick.
        if (Singleton<TimeManager>.Instance.RealTime <= data.cooldownEndTime)
        {
            var nextSpin = data.cooldownEndTime - Singleton<TimeManager>.Instance.RealTime;
            nextSpinText.text = LanguageManager.GetText("NEXT_SPIN_TIME").Replace("{timeleft}", UITools.FormatTimeSeconds(nextSpin));
        }

        // At progress index 5 the subtitle announces the jackpot spin as next; at any other index
        // it shows the spin-five-times text, with the jackpot word color-tagged and uppercased.
        if (data.index == 5)
            subTitle.text = LanguageManager.GetText("NEXT_SPIN").Replace("{jackpot}", "<color=#FED86B>" + LanguageManager.GetText("JACKPOT_SPIN").ToUpper() + "</color>").ToUpper();
        else
            subTitle.text = LanguageManager.GetText("SPIN_X_TIMES").Replace("{x}", "5").Replace("{jackpot}", "<color=#FED86B>" + LanguageManager.GetText("JACKPOT_SPIN").ToUpper() + "</color>").ToUpper();
    }

    public override void Hide()
    {
        base.Hide();
    }

    private void OnDisable()
    {
        StopCoroutine(Animate());
        KillTweens();
        TimeManager.OnTimeValueUpdated -= OnTimeValueUpdated;
    }

    private void KillTweens()
    {
        titles.transform.DOKill();
        spinProgress.DOKill();
        m_chipsOnSide[0].DOKill();
        m_chipsOnSide[1].DOKill();
        bottomTexts.transform.DOKill();
        spinNowButton.DOKill();
    }

    public void OnClickSpinNow()
    {
        if (Singleton<SpinnerManager>.Instance.spinButtonState == SpinState.Active)
        {
            Singleton<SpinnerManager>.Instance.ShowFreeSpinner();
        }
        else
        {
            MenuManager.Instance.ShowWithTransition<SpinShopMenu>(this);
        }
    }

    public void OnClickToggleRemindMe(bool on)
    {
        // Returns when nothing changed; otherwise on schedules the notification and off
        // unschedules it.
        if (remindMeToggle.isOn == (Singleton<LocalNotificationManager>.Instance.IsNotificationActive(LocalNotificationType.BONUS_SPIN)))
        {
            return;
        }

        if (on)
            Singleton<SpinnerManager>.Instance.ScheduleNotification();
        else
            Singleton<SpinnerManager>.Instance.UnScheduleNotification();
    }

    private IEnumerator Animate()
    {
        // Layout is rebuilt first so each element sits at its final layout position before being
        // zeroed and tweened back.
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_LayoutGroup);
        Canvas.ForceUpdateCanvases();

        titles.transform.localScale = Vector3.zero;
        spinProgress.transform.localScale = Vector3.zero;
        bottomTexts.transform.localScale = Vector3.zero;
        spinNowButton.transform.localScale = Vector3.zero;
        // Side chips start off-screen at x of minus and plus 1700 and slide over 1 second to -1075
        // and 1050 at y -550.
        m_chipsOnSide[0].anchoredPosition = new Vector2(-1700f, -1100);
        m_chipsOnSide[1].anchoredPosition = new Vector2(1700f, -1100);

        // Each 0.1 second wait staggers the next element, so the button starts scaling 0.4 seconds
        // in.
        yield return new WaitForSeconds(0.1f);
        titles.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);
        spinProgress.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        m_chipsOnSide[0].DOAnchorPos(new Vector2(-1075, -550f), 1f).SetEase(Ease.OutExpo);
        m_chipsOnSide[1].DOAnchorPos(new Vector2(1050, -550f), 1f).SetEase(Ease.OutExpo);

        yield return new WaitForSeconds(0.1f);
        bottomTexts.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);
        spinNowButton.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
    }
}
