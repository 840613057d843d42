/*
 * Drives the objective button on the HUD. It cross-fades four canvas groups (idle, in progress,
 * completed, failed) as the objectives manager changes state, and while an objective runs it fills
 * images with the fraction of time elapsed. Visibility is set through alpha and interactability,
 * and is on only after objectives are introduced and outside the slots scene. The button's height
 * follows an item-active checker, which is listened to only while the button is shown. State
 * changes pass from OnObjectivesManagerStateChanged to GetCurrentObjective, which kills the state
 * tweens and schedules fades through MoveIn and MoveOut; m_ObjectiveData is fetched lazily from
 * the manager and dropped by Reset.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Buttons
{
    public class ObjectiveHUDButton : BaseHUDButton
    {
        [SerializeField]
        [Header("States")]
        private CanvasGroup m_Idle;
        [SerializeField]
        private CanvasGroup m_InProgress;
        [SerializeField]
        private CanvasGroup m_Completed;
        [SerializeField]
        private CanvasGroup m_Failed;

        [SerializeField]
        [Header("Progress")]
        [Space]
        private Image[] m_FillingProgress;
        [SerializeField]
        private Text m_ObjectiveProgress;

        [Space]
        [SerializeField]
        private ItemActiveChecker m_ShopActiveItemChecker;
        [SerializeField]
        private float m_NormalYPosition;
        [SerializeField]
        private float m_ShopItemActiveYPosition;

        /// <summary>
        /// Prevents subscribing to the checker event twice, or unsubscribing when not subscribed.
        /// </summary>
        private bool m_ListeningToShopActiveItemChecker;
        /// <summary>
        /// Gates OnTimeValueUpdated. It is on for an objective in progress and off after Reset or a
        /// failure.
        /// </summary>
        private bool m_ListenToTimeManager;
        private ObjectiveData m_ObjectiveData;
        private int m_TimeLeft;
        /// <summary>
        /// Delayed activation of the completed group, kept so that entering an idle state can
        /// cancel it.
        /// </summary>
        private Coroutine m_CompletedAnimation;

        public override void Show()
        {
            if (Singleton<ObjectivesManager>.Instance.ObjectivesIntroduced &&
                SceneManager.GetActiveScene().name != SceneNames.SLOTS_SCENE)
            {
                SetState(true);
            } else
            {
                Hide();
            }
        }

        public override void Hide()
        {
            SetState(false);
        }

        private void SetState(bool active)
        {
            // Kills running fades on the whole button so they don't override the alpha set below.
            CanvasGroup.DOKill();

            SetShopActiveItemCheckerListenerState(active);
            // The checker is only listened to while the button is shown, so its current state is
            // re-read here on every call.
            float newYPosition = m_ShopActiveItemChecker.IsActive
                ? m_ShopItemActiveYPosition
                : m_NormalYPosition;
            var rectTransform = (RectTransform)transform;
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, newYPosition);

            Button.interactable = active;
            CanvasGroup.alpha = active ? 1 : 0;
        }

        private void SetShopActiveItemCheckerListenerState(bool active)
        {
            if (active)
            {
                if (!m_ListeningToShopActiveItemChecker)
                {
                    m_ListeningToShopActiveItemChecker = true;
                    m_ShopActiveItemChecker.OnActiveStateChanged += OnStopActiveItemCheckerStateChanged;
                }
            }
            else
            {
                if (m_ListeningToShopActiveItemChecker)
                {
                    m_ListeningToShopActiveItemChecker = false;
                    m_ShopActiveItemChecker.OnActiveStateChanged -= OnStopActiveItemCheckerStateChanged;
                }
            }
        }

        public override void OnMenuActiveStateChanged(BaseMenu menu, bool active)
        {
            if (menu.MenuType != MenuType.BOTTOM) return;
            switch (active)
            {
                case true:
                    Hide();
                    break;

                default:
                    Show();
                    break;
            }
        }

        /// <summary>
        /// Any checker change re-runs Show, which re-checks visibility and moves the button to the
        /// matching height.
        /// </summary>
        private void OnStopActiveItemCheckerStateChanged(bool state)
        {
            Show();
        }

        public override void OnObjectivesIntroduced()
        {
            Show();
        }

        public override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            Show();
        }

        public override void OnShownAnimatedTrophy(Spot spot)
        {
            Hide();
            Hold = true;
        }

        public override void OnClickedTrophy(Spot spot)
        {
            base.OnClickedTrophy(spot);
        }

        public override void OnClick()
        {
            if (Singleton<ObjectivesManager>.Instance.ObjectivesIntroduced) MenuManager.Instance.Show<ObjectiveMenu>();
        }

        public override void OnObjectivesManagerStateChanged(ObjectivesManagerState state)
        {
            // IN_PROGRESS keeps the cached data and starts time updates. COMPLETED with a menu
            // open waits for every menu to close; the coroutine yields before its first step, so
            // Reset runs before the delayed GetCurrentObjective. COMPLETED with no menu open skips
            // Reset, and every other state resets first.
            switch (state)
            {
                case ObjectivesManagerState.IN_PROGRESS:
                    m_ListenToTimeManager = true;
                    break;

                case ObjectivesManagerState.COMPLETED:
                    if (MenuManager.Instance.IsMenuOpen)
                    {
                        StartCoroutine(DelayedGetCurrentObjective(state));
                        Reset();
                        return;
                    }
                    break;

                default:
                    Reset();
                    break;
            }
            GetCurrentObjective(state);
        }

        private IEnumerator DelayedGetCurrentObjective(ObjectivesManagerState objectiveManager)
        {
            yield return new WaitUntil(() => !MenuManager.Instance.IsMenuOpen);
            GetCurrentObjective(objectiveManager);
        }

        public override void OnObjectiveMessageAnimCompleted()
        {
            // Fetches the active objective when Reset has dropped the cache, then writes
            // current/target in short number format.
            if (m_ObjectiveData == null) m_ObjectiveData = Singleton<ObjectivesManager>.Instance.GetActiveObjective();
            m_ObjectiveProgress.text = UITools.ShortFormatNumber(m_ObjectiveData.currentAmount)
                + "/"
                + UITools.ShortFormatNumber(m_ObjectiveData.targetAmount);
        }

        public override void OnTimeValueUpdated()
        {
            if (!m_ListenToTimeManager) return;
            if (m_ObjectiveData == null) m_ObjectiveData = Singleton<ObjectivesManager>.Instance.GetActiveObjective();
            // Once the objective's end time has passed, the bar stops updating and keeps its last
            // fill.
            if (m_ObjectiveData.endTime < Singleton<TimeManager>.Instance.RealTime) return;
            SetProgressBar();
        }

        private void SetProgressBar(bool forceUpdate = false)
        {
            if (m_ObjectiveData == null) m_ObjectiveData = Singleton<ObjectivesManager>.Instance.GetActiveObjective();
            m_TimeLeft = m_ObjectiveData.endTime - Singleton<TimeManager>.Instance.RealTime;
            // Time left is mapped from [duration, 0] to [0, 1], giving the elapsed fraction. With
            // duration 100 and 25 left, the result is (25 − 100) × 1 / (0 − 100) = 0.75.
            float progress = GetCalculatedProgress(m_TimeLeft,
                m_ObjectiveData.duration, 0, 0, 1);
            for (int i = 0; i < m_FillingProgress.Length; i++)
            {
                // forceUpdate, used when entering the in-progress state, sets the fill at once;
                // regular ticks tween linearly over one second.
                if (forceUpdate)
                {
                    m_FillingProgress[i].fillAmount = progress;
                }
                else
                {
                    m_FillingProgress[i].DOFillAmount(progress, 1).SetEase(Ease.Linear);
                }
            }
        }

        private void Reset()
        {
            // Fills tween back to zero over half a second after their pending tweens are killed.
            // The cache is dropped so the next read fetches the active objective again.
            m_ListenToTimeManager = false;
            for (int i = 0; i < m_FillingProgress.Length; i++)
            {
                m_FillingProgress[i].DOKill();
                m_FillingProgress[i].DOFillAmount(0, 0.5f);
            }
            m_TimeLeft = 0;
            m_ObjectiveData = null;
        }

        private void GetCurrentObjective(ObjectivesManagerState objectiveManager)
        {
            // Kills the state fades first so new fades don't run alongside old ones. The delayed
            // completed activation is a coroutine and isn't covered here, so the idle case stops
            // it separately.
            KillTweens();

            switch (objectiveManager)
            {
                case ObjectivesManagerState.IDLE_WITHOUT_OBJECTIVES:
                case ObjectivesManagerState.IDLE_WITH_OBJECTIVES:

                    if (m_CompletedAnimation != null) StopCoroutine(m_CompletedAnimation);
                    // Idle is activated after 0.5 s and fades in over the following 0.5 s, while
                    // the other groups fade out over 0.5 s and deactivate.
                    MoveIn(m_Idle, false, 0.5f);
                    MoveOut(m_InProgress);
                    MoveOut(m_Completed);
                    MoveOut(m_Failed);
                    break;

                case ObjectivesManagerState.IN_PROGRESS:
                    m_ListenToTimeManager = true;
                    // The forced update also fills m_ObjectiveData, which the label below reads.
                    SetProgressBar(true);

                    m_ObjectiveProgress.text = UITools.ShortFormatNumber(m_ObjectiveData.currentAmount)
                    + "/"
                    + UITools.ShortFormatNumber(m_ObjectiveData.targetAmount);
                    
                    MoveOut(m_Idle, true);
                    MoveIn(m_InProgress);
                    MoveOut(m_Completed, true);
                    MoveOut(m_Failed, true);
                    break;

                case ObjectivesManagerState.COMPLETED:
                    MoveOut(m_Idle, true);
                    // In-progress starts fading at 3 s and is gone by 3.5 s, when the completed
                    // group appears. The check below still sees it active, because deactivation
                    // waits for the fade to finish.
                    MoveOut(m_InProgress, false, 3);
                    if(m_InProgress.gameObject.activeInHierarchy)
                    {
                        MoveIn(m_Completed, true, 3.5f);
                        SoundManager.Instance.PlaySound("PlayerWinsHand", 4f, 0.25f);
                    } else
                    {
                        // If the in-progress group wasn't showing, completed appears at once.
                        MoveIn(m_Completed, true);
                    }
                        
                    MoveOut(m_Failed, true);
                    break;

                case ObjectivesManagerState.FAILED:
                    MoveOut(m_Idle, true);
                    MoveOut(m_InProgress);
                    MoveOut(m_Completed, true);
                    MoveIn(m_Failed, true, 0.5f);
                    SoundManager.Instance.PlaySound("PlayerLosesHand", 0.5f, -1, 1);
                    // Stops time ticks so the bar no longer advances after a failure.
                    m_ListenToTimeManager = false;
                    break;
            }
        }

        private IEnumerator SetObjectActiveStateDelayed(GameObject obj, bool state, float delay)
        {
            yield return new WaitForSeconds(delay);
            obj.SetActive(state);
        }

        private void MoveIn(CanvasGroup state, bool instant = false, float delay = 0)
        {
            // With a delay, a coroutine postpones activation and the fade waits the same delay;
            // instant means a zero-length fade.
            if(delay > 0)
            {
                // Only the completed group's coroutine is stored, because only that one is
                // cancelled later.
                if(state == m_Completed)
                {
                    m_CompletedAnimation = StartCoroutine(SetObjectActiveStateDelayed(state.gameObject, true, delay));
                } else
                {
                    StartCoroutine(SetObjectActiveStateDelayed(state.gameObject, true, delay));
                }
            } else
            {
                state.gameObject.SetActive(true);
            }


            if (instant)
            {
                state.DOFade(1, 0).SetDelay(delay);
            }
            else
            {
                state.DOFade(1, 0.5f).SetDelay(delay);
            }
        }

        private void MoveOut(CanvasGroup state, bool instant = false, float delay = 0)
        {
            // Only an instant call without a delay deactivates at once. An instant call with a
            // delay still fades over 0.5 s, and deactivation waits for the fade.
            if (instant && delay <= 0)
            {
                state.gameObject.SetActive(false);
                state.DOFade(0, 0);
            }
            else
            {
                state.DOFade(0, 0.5f).SetDelay(delay).OnComplete(() => state.gameObject.SetActive(false));
            }
        }

        public void KillTweens()
        {
            m_Idle.DOKill();
            m_InProgress.DOKill();
            m_Completed.DOKill();
            m_Failed.DOKill();
        }

        private float GetCalculatedProgress(float progress, float inMin, float inMax, float outMin, float outMax)
        {
            // Linear remap from [inMin, inMax] to [outMin, outMax]. For example, 40 mapped from
            // [100, 0] to [0, 1] gives (40 − 100) / (0 − 100) = 0.6.
            return (progress - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;
        }
    }
}
