/*
 * A Unity UI cell for one daily challenge. UpdateChallengeSize turns on the panel for
 * challengeState and sets the LayoutElement minimum size. UpdateRewardInfo fills the chip or
 * ticket reward widgets. Outside the StartScreen scene, while enabled, it rewrites the cooldown
 * countdown on each TimeManager tick. Awake reads the shared DailyChallengeData once and hides
 * every panel. statePanels is indexed 0 to 3 for Locked, Playable, Cooldown and Completed, so it
 * needs at least four entries.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(LayoutElement))]
public class DailyChallenge : MonoBehaviour
{
    /// <summary>
    /// Static, so one subscriber hears clicks from every challenge cell. OnClick raises it only
    /// when a handler is attached.
    /// </summary>
    public static Action OnClickedChallenge;

    [Header("Challenge Info")]
    public ChallengeState challengeState;
    public bool isLast;

    [Space]
    [Header("States")]
    public GameObject[] statePanels;

    public Text cooldownStateText;

    [Space]
    public UIChipReward[] chipRewards;
    public UITicketReward[] ticketRewards;

    private LayoutElement layoutElement;
    private DailyChallengeData data;

    private void Awake()
    {
        layoutElement = GetComponent<LayoutElement>();

        // Read once here; SetTimer later compares its cooldownEndTime with the current RealTime.
        data = DailyChallengeManager.Instance.GetDailyChallengeData();

        SetAllStatesInactive();
    }

    private void OnEnable()
    {
        // In the StartScreen scene the cell never subscribes, so the cooldown text is not
        // refreshed there. Removing the unattached handler in OnDisable is harmless.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "StartScreen")
            return;

        TimeManager.OnTimeValueUpdated += SetTimer;
        // Called at once so the countdown is right before the first tick arrives.
        SetTimer();
    }

    private void OnDisable()
    {
        TimeManager.OnTimeValueUpdated -= SetTimer;
    }

    public void OnClick()
    {
        if (OnClickedChallenge != null)
            OnClickedChallenge();
    }

    /// <summary>
    /// Each case first calls SetAllStatesInactive, which also resets to normal size, so only
    /// Playable and Cooldown end up enlarged. For example, a non-last cell in Cooldown ends at
    /// 300x230 with panel 2 shown. An unlisted state changes nothing.
    /// </summary>
    public void UpdateChallengeSize()
    {
        switch (challengeState)
        {
            case ChallengeState.Locked:
                SetAllStatesInactive();
                statePanels[0].SetActive(true);
                break;

            case ChallengeState.Playable:
                SetAllStatesInactive();
                if (isLast)
                    SetSize(260, 230);
                else
                    SetSize(300, 230);

                statePanels[1].SetActive(true);
                break;

            case ChallengeState.Cooldown:
                SetAllStatesInactive();
                if (isLast)
                    SetSize(260, 230);
                else
                    SetSize(300, 230);

                statePanels[2].SetActive(true);
                break;

            case ChallengeState.Completed:
                SetAllStatesInactive();
                statePanels[3].SetActive(true);
                break;

            default:
                break;
        }
    }

    private void SetSize(int minWidth, int minHeight)
    {
        if (layoutElement != null)
        {
            layoutElement.minWidth = minWidth;
            layoutElement.minHeight = minHeight;
        }
    }

    /// <summary>
    /// The last cell is 40 narrower than the others in both normal and enlarged sizes.
    /// </summary>
    private void SetStateNormalSize()
    {
        if (isLast)
            SetSize(190, 170);
        else
            SetSize(230, 170);
    }

    private void SetAllStatesInactive()
    {
        SetStateNormalSize();

        for (int i = 0; i < statePanels.Length; i++)
        {
            statePanels[i].SetActive(false);
        }
    }

    /// <summary>
    /// The last cell shows only ticket rewards. Other cells show chips, prefixed with the localized
    /// WIN text only in Playable or Cooldown, so set challengeState first.
    /// </summary>
    public void UpdateRewardInfo(DailyChallengeInfo info)
    {
        if (isLast)
        {
            for (int i = 0; i < ticketRewards.Length; i++)
            {
                ticketRewards[i].Show(info.ticketRewardAmount);
            }
        }
        else
        {
            for (int i = 0; i < chipRewards.Length; i++)
            {
                if (challengeState == ChallengeState.Playable || challengeState == ChallengeState.Cooldown)
                    chipRewards[i].Show(info.chipsRewardAmount, LanguageManager.GetText("WIN"));
                else
                    chipRewards[i].Show(info.chipsRewardAmount, string.Empty);
            }
        }
    }

    private void SetTimer()
    {
        // Writes only while time remains, so once RealTime passes cooldownEndTime the text keeps
        // its last value. For example, cooldownEndTime 1000 and RealTime 940 give 60 seconds to
        // format.
        if (gameObject.activeInHierarchy && TimeManager.Instance.RealTime <= data.cooldownEndTime)
        {
            int remainingTime = data.cooldownEndTime - TimeManager.Instance.RealTime;
            cooldownStateText.text = UITools.FormatTimeSeconds(remainingTime);
        }
    }
}
