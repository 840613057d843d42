/*
 * Shows the daily challenge cards and a status line for the player's progress through the day's
 * challenges. The challenge data is fetched once in Awake. Enabling the object outside the Poker
 * scene subscribes to time and challenge-change events, sets up the cards and pops them in with a
 * scale animation. A challenge change shrinks all the cards, rebuilds them from the manager and
 * pops them in again. Disabling unsubscribes and kills the cards' tweens.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FreeChipsDailyChallenge : MonoBehaviour
{
    [Header("Daily Challenge Section")]
    public DailyChallenge[] challenges;

    [Space]
    public Text timerText;

    /// <summary>
    /// Fetched once in Awake; this component never fetches it again, even when challenges change.
    /// </summary>
    private DailyChallengeData data;

    private void Awake()
    {
        data = Singleton<DailyChallengeManager>.Instance.GetDailyChallengeData();
    }

    private void OnEnable()
    {
        // In the Poker scene nothing subscribes or animates. OnDisable's unsubscribes then simply
        // remove nothing.
        if (SceneManager.GetActiveScene().name == "Poker")
        {
            return;
        }
        TimeManager.OnTimeValueUpdated += SetTimer;
        DailyChallengeManager.OnChallengeChanged += OnChallengeChanged;
        Init();
        // Init runs here and again at the start of Animate.
        StartCoroutine(Animate());
    }

    private void OnDisable()
    {
        DailyChallengeManager.OnChallengeChanged -= OnChallengeChanged;
        TimeManager.OnTimeValueUpdated -= SetTimer;
        KillTweens();
    }

    private void Init()
    {
        SetTimer();
        UpdateChallenges();
    }

    private void KillTweens()
    {
        for (int i = 0; i < challenges.Length; i++)
        {
            challenges[i].DOKill();
        }
    }

    private void SetTimer()
    {
        if ((UnityEngine.Object)Singleton<TimeManager>.Instance == (UnityEngine.Object)null)
        {
            UnityEngine.Debug.LogError("[FreeChipsDailyChallenge] TimeManager.Instance == null");
            return;
        }
        int t;
        // There are three states. During a cooldown, the line counts down to its end; for example,
        // a cooldown ending at 1000 with real time 940 shows 60 seconds. At the first challenge it
        // shows a plain invitation. Otherwise it shows the time left to finish the day's
        // challenges.
        if (Singleton<TimeManager>.Instance.RealTime <= data.cooldownEndTime)
        {
            t = data.cooldownEndTime - Singleton<TimeManager>.Instance.RealTime;
            timerText.text = LanguageManager.GetText("PLAY_FREE_MATCH_IN") + " <color=#F5184B>" + UITools.FormatTimeSeconds(t) + "</color>";
        }
        else if (data.challengeIndex == 0)
        {
            timerText.text = LanguageManager.GetText("PLAY_FREE_MATCH");
        }
        else
        {
            int secondsLeft = data.dailyChallengeEndTime - Singleton<TimeManager>.Instance.RealTime;
            // The localized text's {0} placeholder takes the formatted remaining time.
            timerText.text = LanguageManager.GetText("X_TO_COMPLETE_CHALLENGE").Replace("{0}", UITools.FormatTimeSeconds(secondsLeft));
        }
    }

    private IEnumerator Animate()
    {
        Init();
        for (int j = 0; j < challenges.Length; j++)
        {
            // Cards start at zero scale so they can grow in.
            challenges[j].transform.localScale = Vector3.zero;
        }
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < challenges.Length; i++)
        {
            // The X scale ends at 1, so each card settles at its normal orientation.
            challenges[i].transform.DOScaleX(1f, 0.5f).SetEase(Ease.OutBack);
            challenges[i].transform.DOScaleY(1f, 0.5f).SetEase(Ease.OutBack);
            // Cards start 0.05 s apart, which staggers the pop-in; each tween lasts 0.5 s.
            yield return new WaitForSeconds(0.05f);
        }
    }

    private IEnumerator AnimateBack()
    {
        // Shrinks the cards with the same stagger and waits 0.5 s for the last tween to end. It
        // then refreshes the cards and pops them back in, and Animate calls Init once more.
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < challenges.Length; i++)
        {
            challenges[i].transform.DOScaleX(0f, 0.5f).SetEase(Ease.InBack);
            challenges[i].transform.DOScaleY(0f, 0.5f).SetEase(Ease.InBack);
            yield return new WaitForSeconds(0.05f);
        }
        yield return new WaitForSeconds(0.5f);
        Init();
        StartCoroutine(Animate());
    }

    private void OnChallengeChanged(DailyChallengeNotificationType arg1, DailyChallengeData arg2)
    {
        // The check guards against starting a coroutine on an inactive object, which Unity does
        // not allow.
        if (base.gameObject.activeInHierarchy)
        {
            StartCoroutine(AnimateBack());
        }
    }

    private void ResetChallenges()
    {
        challenges[0].challengeState = ChallengeState.Playable;
        for (int i = 1; i < challenges.Length; i++)
        {
            challenges[i].challengeState = ChallengeState.Locked;
        }
    }

    private void UpdateChallenges()
    {
        // Without challenge info, the cards keep their current states.
        if (Singleton<DailyChallengeManager>.Instance.GetChallenges() == null)
        {
            return;
        }
        DailyChallengeInfo[] challenges = Singleton<DailyChallengeManager>.Instance.GetChallenges();
        // The loop runs over the manager's challenges, not the cards, so it needs at least as many
        // cards as challenges. With challengeIndex 2, cards 0 and 1 are completed, card 2 is
        // playable or cooling down, and the rest are locked.
        for (int i = 0; i < challenges.Length; i++)
        {
            DailyChallengeInfo challengeInfo = challenges[i];
            if (i < data.challengeIndex)
            {
                this.challenges[i].challengeState = ChallengeState.Completed;
            }
            else if (i == data.challengeIndex)
            {
                if (data.IsPlayable)
                {
                    this.challenges[i].challengeState = ChallengeState.Playable;
                }
                else
                {
                    this.challenges[i].challengeState = ChallengeState.Cooldown;
                }
            }
            else
            {
                this.challenges[i].challengeState = ChallengeState.Locked;
            }
            this.challenges[i].UpdateChallengeSize();
            this.challenges[i].UpdateRewardInfo(challengeInfo);
        }
    }
}
