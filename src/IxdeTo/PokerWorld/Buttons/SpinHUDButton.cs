/*
 * Drives the HUD spin button. While the free spinner is available it shows a spin-now banner with
 * particles, and while it is cooling down it shows a countdown. OnSpinnerStateChanged stores the
 * state and swaps which scroll is active. OnTimeValueUpdated recomputes the seconds left, rewrites
 * the texts for that state and replays the scroll and flipper animation. Inventory changes toggle
 * the alert for owned spin tokens, and the button shows only in the world scene, hiding while a
 * bottom menu is open or a trophy animation shows.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Buttons
{
    public class SpinHUDButton : BaseHUDButton
    {
        [SerializeField] private GameObject m_Alert;

        [Space]
        [SerializeField] private Transform m_ScaleHolder;

        [SerializeField] private CanvasGroup m_CanvasGroup;

        [Space]
        [SerializeField] private RectTransform m_AvailableScroll;

        [SerializeField] private RectTransform m_TimerScroll;

        /// <summary>
        /// These are the timer texts. Index 2 shows the current seconds left, and the others show
        /// the neighbouring seconds.
        /// </summary>
        [SerializeField, Space] private List<Text> m_TimeStamps;

        [SerializeField] private List<Text> m_AvailableTexts;

        [SerializeField] private List<RectTransform> m_Flippers;

        [Space]
        [SerializeField] private ParticleSystem m_SpinParticles;

        private SpinState m_CurrentState;

        /// <summary>
        /// Holds one value per timestamp text, offset by i - 2 from m_TimeLeft and floored at 0.
        /// AddTimeValues fills it once, and later updates overwrite it in place.
        /// </summary>
        private List<int> m_TimeValues = new List<int>();

        /// <summary>
        /// Whole seconds until the cooldown ends, set each time UpdateTime runs.
        /// </summary>
        private int m_TimeLeft;

        /// <summary>
        /// Flipped on every spin-now update so the alternating texts swap places.
        /// </summary>
        private bool m_ToggleBetweenSpinAndNow;


        public override void Show()
        {
            // State and alert are synced before base.Show, so the button appears with the right
            // scroll and badge.
            CheckForSpinTokens();
            OnSpinnerStateChanged(SpinnerManager.Instance.spinButtonState);

            base.Show();
        }


        public override void Hide()
        {
            base.Hide();
        }


        private void ForceKillTweens(bool complete = false)
        {
            // With complete set to true, running tweens jump to their end values before being
            // killed.
            m_AvailableScroll.DOKill(complete);
            m_TimerScroll.DOKill(complete);

            for (int i = 0; i < m_Flippers.Count; i++)
            {
                m_Flippers[i].transform.DOKill(complete);
            }
        }


        public override void OnClick()
        {
            // Active opens the free spinner and Cooldown opens the progress menu. Any other state
            // ignores the click.
            switch (m_CurrentState)
            {
                case SpinState.Active: SpinnerManager.Instance.ShowFreeSpinner(); break;
                case SpinState.Cooldown: MenuManager.Instance.Show<SpinProgressMenu>(); break;
            }
        }


        private void UpdateTimerText()
        {
            switch (m_CurrentState)
            {
                case SpinState.Active:
                {
                    SetSpinNowTexts();
                    break;
                }
                case SpinState.Cooldown:
                {
                    SetTimerTexts();
                    break;
                }
            }
        }


        private void SetSpinNowTexts()
        {
            m_ToggleBetweenSpinAndNow = !m_ToggleBetweenSpinAndNow;

            for (int i = 0; i < m_AvailableTexts.Count; i++)
            {
                // With the toggle set, even indices read NOW and odd ones read SPIN. The next call
                // reverses them.
                string text = m_ToggleBetweenSpinAndNow ? ((i % 2 == 0) ? "NOW" : "SPIN")
                                                        : ((i % 2 == 0) ? "SPIN" : "NOW");

                m_AvailableTexts[i].text = LanguageManager.GetText(text).ToUpper();
            }
        }


        private void SetTimerTexts()
        {
            // The texts change only while the cooldown has not ended, and past the end time the
            // old values stay.
            if (TimeManager.Instance.RealTime <= SpinnerManager.Instance.progressData.cooldownEndTime)
            {
                // The first update fills the list. A later update with zero seconds left instead
                // runs a pulse: the button fades and shrinks within 0.4 s, then scales and fades
                // back in 1 s after the shrink ends.
                if (m_TimeValues.Count == 0)
                {
                    AddTimeValues();
                }
                else if (m_TimeLeft == 0)
                {
                    m_CanvasGroup.DOFade(0f, 0.3f).SetDelay(0.1f);
                    m_ScaleHolder.DOScale(0f, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
                    {
                        m_ScaleHolder.DOScale(1f, 0.5f).SetEase(Ease.OutBack).SetDelay(1f);
                        m_CanvasGroup.DOFade(1f, 0.4f).SetDelay(1f);
                    });
                }

                SetTimeValues();
            }
        }


        private void AddTimeValues()
        {
            for (int i = 0; i < m_TimeStamps.Count; i++)
            {
                // Seeds entries from m_TimeLeft - 2 upward, so the list has exactly as many
                // entries as m_TimeStamps, which SetTimeValues indexes by.
                m_TimeValues.Add(m_TimeLeft + (i - 2));
            }
        }


        private void SetTimeValues()
        {
            for (int i = 0; i < m_TimeValues.Count; i++)
            {
                // Example with 1 second left and five texts: the values are -1, 0, 1, 2, 3, which
                // the clamp turns into 0, 0, 1, 2, 3.
                int time = m_TimeLeft + (i - 2);
                m_TimeValues[i] = (time <= 0) ? 0 : time;
            }

            for (int i = 0; i < m_TimeStamps.Count; i++)
            {
                m_TimeStamps[i].text = UITools.FormatTimeSeconds(m_TimeValues[i]);
            }
        }


        private void Animate()
        {
            // Completing every tween first means each update restarts from a settled layout
            // instead of stacking on the previous animation.
            ForceKillTweens(true);


            RectTransform currentScroll = null;
            float endY = 0f;
            float time = 0f;
            float delay = 0f;
            Ease ease = Ease.Linear;

            float flipTime = 0f;
            float flipTimeBack = 0f;
            float flipDelay = 0f;


            switch (m_CurrentState)
            {
                // Any state other than Cooldown uses the spin-now timing. The scroll ends at 1.0
                // s, and each flipper's swing and return ends at 0.85 s.
                case SpinState.Active:
                default:
                {
                    currentScroll = m_AvailableScroll;
                    endY = 65f;
                    time = 0.9f;
                    delay = 0.1f;
                    ease = Ease.OutBack;

                    flipTime = 0.48f;
                    flipTimeBack = 0.25f;
                    flipDelay = 0.12f;
                    break;
                }
                // Cooldown timing: the scroll moves 50 units down between 0.8 s and 1.0 s, and the
                // flippers swing from 0.84 s and settle at 1.08 s.
                case SpinState.Cooldown:
                {
                    currentScroll = m_TimerScroll;
                    endY = 50f;
                    time = 0.2f;
                    delay = 0.8f;
                    ease = Ease.InOutSine;

                    flipTime = 0.08f;
                    flipTimeBack = 0.16f;
                    flipDelay = 0.84f;
                    break;
                }
            }

            currentScroll.DOKill(true);
            // Reset to the origin so every run scrolls the same distance, down to -endY.
            currentScroll.anchoredPosition = Vector2.zero;
            currentScroll.DOAnchorPosY(-endY, time).SetEase(ease).SetDelay(delay);

            for (int i = 0; i < m_Flippers.Count; i++)
            {
                m_Flippers[i].transform.DOKill(true);
                m_Flippers[i].transform.localRotation = Quaternion.identity;

                // A copy of i for the closure. The for variable is shared across iterations, so
                // without the copy the callback would index with its final value.
                int flipper = i;
                // Neighbouring flippers swing in opposite directions, 40 degrees each way, before
                // easing back to zero.
                float flipAngle = (i % 2 == 0) ? -40 : 40;
                m_Flippers[flipper].transform.DOLocalRotate(new Vector3(0, 0, flipAngle), flipTime).SetEase(Ease.OutSine).SetDelay(flipDelay).OnComplete(() =>
                {
                    m_Flippers[flipper].transform.DOLocalRotate(Vector3.zero, flipTimeBack).SetEase(Ease.OutBack);
                });
            }
        }


        public override void OnSpinnerStateChanged(SpinState state)
        {
            m_CurrentState = state;

            SetCurrentSpinnerActive();
        }


        private void SetCurrentSpinnerActive()
        {
            // Exactly one of the two scrolls is active, and the particles run only in Active.
            bool active = m_CurrentState == SpinState.Active;
            m_AvailableScroll.gameObject.SetActive(active);
            m_TimerScroll.gameObject.SetActive(!active);
            m_SpinParticles.gameObject.SetActive(active);
        }


        private void UpdateTime()
        {
            // Returns without updating if any manager or the progress data is missing, so a tick
            // before setup is skipped.
            if (SpinnerManager.Instance == null)
            {
                return;
            }

            if (SpinnerManager.Instance.progressData == null)
            {
                return;
            }

            if (TimeManager.Instance == null)
            {
                return;
            }

            // Mathf.RoundToInt rounds to the nearest integer and halves to even, so 12.6 s gives
            // 13 and 2.5 s gives 2. The value goes negative once the end time has passed.
            m_TimeLeft = Mathf.RoundToInt((float)(SpinnerManager.Instance.progressData.cooldownEndTime - TimeManager.Instance.RealTime));
            UpdateTimerText();
            Animate();
        }


        private void CheckForSpinTokens()
        {
            if (Inventory.Instance != null)
            {
                List<InventoryItem> spinTokens = Inventory.Instance.GetAllItemsOfCategory(Items.Category.SPINTOKEN);

                // The alert shows when at least one spin-token item is held. With no Inventory the
                // alert keeps its current state.
                m_Alert.SetActive(spinTokens.Count > 0);
            }
        }


        private void ShowIfWorldScene()
        {
            Scene activeScene = SceneManager.GetActiveScene();
            switch (activeScene.name)
            {
                case "WorldSceneNewV3": Show(); break;
                default: Hide(); break;
            }
        }


        public override void OnMenuActiveStateChanged(BaseMenu menu, bool active)
        {
            // Hides while a bottom menu is open and rechecks the scene when it closes.
            if (menu.MenuType == MenuType.BOTTOM)
            {
                if (active)
                {
                    Hide();
                }
                else
                {
                    ShowIfWorldScene();
                }
            }
        }


        public override void OnClusterCompleted(Spot spot)
        {
            // The particles are off during cluster completion and are turned back on when the
            // cluster animation ends.
            m_SpinParticles.gameObject.SetActive(false);

            base.OnClusterCompleted(spot);
        }


        public override void OnClusterAnimationCompleted()
        {
            m_SpinParticles.gameObject.SetActive(true);

            base.OnClusterAnimationCompleted();
        }


        public override void OnItemAdded(InventoryItem item)
        {
            CheckForSpinTokens();
        }


        public override void OnItemRemoved(InventoryItem item)
        {
            CheckForSpinTokens();
        }


        public override void OnTimeValueUpdated()
        {
            UpdateTime();
        }


        public override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            ShowIfWorldScene();
        }


        public override void OnShownAnimatedTrophy(Spot spot)
        {
            Hide();
            Hold = true;
        }
    }
}
