/*
 * Shows the screen for when no objective is active. It mirrors the reminder notification's state
 * into a toggle, shows the time until objectives refill, and plays a staggered entrance animation.
 * OnEnable syncs the toggle, writes the countdown, starts the animation coroutine and subscribes
 * to TimeManager's update event, which rewrites the countdown on each tick. OnDisable unsubscribes
 * and kills the tweens. The toggle's handler schedules or cancels a local notification for the
 * refill moment.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class IdleWithoutObjectivesPanel : MonoBehaviour
{
    [SerializeField] private Text _nextObjectiveText;

    [SerializeField] private GameObject _titles;
    [SerializeField] private GameObject _middleTexts;
    [SerializeField] private GameObject _bottomTexts;

    [SerializeField] private Button _okButton;

    [SerializeField] private RectTransform[] m_chipsOnSide;
    [SerializeField] private RectTransform _cardDeck;
    [SerializeField] public Toggle remindMeToggle;

    private ObjectiveData getObjective;

    private int _timeUntilNextObjective;


    private void OnEnable()
    {
        var isOn = Singleton<LocalNotificationManager>.Instance.IsNotificationActive(LocalNotificationType.OBJECTIVES_AVAILABLE);

        // The toggle only changes when it disagrees with the notification manager, so the toggle
        // never holds a state of its own.
        if (remindMeToggle.isOn != isOn)
        {
            remindMeToggle.isOn = isOn;
        }

        // Fills the countdown straight away instead of leaving it blank until TimeManager raises
        // its first update.
        OnTimeValueUpdated();

        getObjective = Singleton<ObjectivesManager>.Instance.GetActiveObjective();

        StartCoroutine(AnimateIdleWithoutObjectives());
        TimeManager.OnTimeValueUpdated += OnTimeValueUpdated;
    }

    /// <summary>
    /// The duration is read fresh from ObjectivesManager on each call rather than counted down
    /// here, so the text always follows the manager's value.
    /// </summary>
    private void OnTimeValueUpdated()
    {
        _timeUntilNextObjective = Singleton<ObjectivesManager>.Instance.GetRefillDuration();
        _nextObjectiveText.text = UITools.FormatTimeSeconds(_timeUntilNextObjective);
    }


    private void OnDisable()
    {
        TimeManager.OnTimeValueUpdated -= OnTimeValueUpdated;
        StopCoroutine(AnimateIdleWithoutObjectives());
        KillTweens();
    }

    /// <summary>
    /// Stops every tween started by the entrance animation, so a panel closed mid-animation leaves
    /// no tweens running; m_chipsOnSide must hold at least two entries.
    /// </summary>
    private void KillTweens()
    {
        _titles.transform.DOKill();
        _middleTexts.transform.DOKill();
        _bottomTexts.transform.DOKill();
        _okButton.transform.DOKill();
        m_chipsOnSide[0].DOKill();
        m_chipsOnSide[1].DOKill();
        _cardDeck.DOKill();
    }

    /// <summary>
    /// Every element is reset to zero scale or an off-screen spot first, so each enable replays the
    /// animation from the start. Each 0.1 s wait starts the next tween while earlier ones still
    /// run: titles at 0.1 s, middle texts 0.2, bottom texts 0.3, chips 0.4, OK button and card deck
    /// 0.5.
    /// </summary>
    private IEnumerator AnimateIdleWithoutObjectives()
    {
        _titles.transform.localScale = Vector3.zero;
        _middleTexts.transform.localScale = Vector3.zero;
        _bottomTexts.transform.localScale = Vector3.zero;
        _okButton.transform.localScale = Vector3.zero;

        // The chips start past the left and right edges and later slide in to (-1075, -550) and
        // (1050, -550).
        m_chipsOnSide[0].anchoredPosition = new Vector2(-1700, -1100);
        m_chipsOnSide[1].anchoredPosition = new Vector2(1700, -1100);

        _cardDeck.anchoredPosition = new Vector2(17, -250);

        yield return new WaitForSeconds(0.1f);
        _titles.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);
        _middleTexts.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);
        _bottomTexts.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.1f);
        m_chipsOnSide[0].DOAnchorPos(new Vector2(-1075, -550), 1f).SetEase(Ease.OutExpo);
        m_chipsOnSide[1].DOAnchorPos(new Vector2(1050, -550), 1f).SetEase(Ease.OutExpo);

        yield return new WaitForSeconds(0.1f);
        _okButton.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        _cardDeck.DOAnchorPos(new Vector2(17, 25f), 0.5f).SetEase(Ease.OutExpo);
    }

    public void OnOkClicked()
    {
        MenuManager.Instance.Hide("ObjectiveMenu");
    }

    /// <summary>
    /// Receives the toggle's new value. When on, the notification fires at the current real time
    /// plus the refill duration. For example, a real time of 1000 and a refill of 3600 give 4600,
    /// in TimeManager's units.
    /// </summary>
    public void OnRemindMeClicked(bool on)
    {
        if (on)
        {
            var title = LanguageManager.GetText("POKER_WORLD");
            var message = LanguageManager.GetText("OBJECTIVES_AVAILABLE_NOTIFICATION");
            var nextObjectivesTime = Singleton<TimeManager>.Instance.RealTime + Singleton<ObjectivesManager>.Instance.GetRefillDuration();
            Singleton<LocalNotificationManager>.Instance.ScheduleLocalNotification(LocalNotificationType.OBJECTIVES_AVAILABLE, title, message, nextObjectivesTime);
        }
        else
        {
            Singleton<LocalNotificationManager>.Instance.UnScheduleNotification(LocalNotificationType.OBJECTIVES_AVAILABLE);
        }
    }

}
