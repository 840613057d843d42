/*
 * Drives the calendar button on the HUD. It shows only while the calendar manager reports the
 * calendar active and the active scene is slots, blackjack or world. It hides while a bottom menu,
 * the calendar menu or the chest popup is open. Each time it is shown it refreshes the
 * unclaimed-reward badge and writes today's day of month into its date label. Objective updates
 * send a rounded completion percentage to the attached message, and repeats are skipped through
 * m_LastProgressShown. When the slots pay table opens, the button slides to a second position, but
 * only on 4:3 or 5:4 screens.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Buttons
{
    public class CalendarHUDButton : BaseHUDButton
    {
        [SerializeField]
        private Text m_Date;
        [SerializeField]
        private GameObject m_Alert;
        [SerializeField]
        private Text m_AlertAmount;
        [SerializeField]
        private CalendarButtonMessage m_Message;

        /// <summary>
        /// Local positions for the two layouts; MoveForPayTable tweens between them.
        /// </summary>
        private Vector2 m_DefaultPosition = new Vector2(-15, -160);
        private Vector2 m_SlotsOffPosition = new Vector2(-305, -15);

        /// <summary>
        /// Starts at -1, so the first percentage from 0 to 100 always differs from it and is shown.
        /// </summary>
        private int m_LastProgressShown = -1;
        private bool m_ShowNewProgress;

        public override void Show()
        {
            // When the calendar is inactive, Show falls through to Hide instead of leaving the
            // button in its previous state.
            if (Singleton<CalendarManager>.Instance.IsCalendarActive())
            {
                base.Show();
                HandleAlert();
                HandleDate();
            }
            else
            {
                Hide();
            }
        }

        public override void Hide()
        {
            base.Hide();
        }

        public override void OnSlotsPayTableShow()
        {
            MoveForPayTable(true, true);
        }

        public override void OnSlotsPayTableHide()
        {
            MoveForPayTable(false, true);
        }

        private void MoveForPayTable(bool move, bool animate)
        {
            // The button moves away only on 4:3 or 5:4 aspect ratios, but moving back always runs.
            // For example, on a 16:9 screen opening the pay table leaves the button in place,
            // while closing it still tweens to m_DefaultPosition.
            if (GameManager.Instance.IsAspectRatio(4, 3) ||
                GameManager.Instance.IsAspectRatio(5, 4) ||
                !move)
            {
                // Any running move is killed first, so quick pay-table toggles never leave two
                // tweens fighting over the position; animate false gives a zero-length tween.
                transform.DOKill();
                transform.DOLocalMove(move ? m_SlotsOffPosition : m_DefaultPosition, animate ? 0.33f : 0)
                    .SetEase(Ease.InOutExpo);
            }
        }

        public override void OnClick()
        {
            Singleton<InternetConnection>.Instance.CheckConnection(() =>
            {
                Singleton<InternetConnection>.Instance.ShowNoInternetConnectionMessage();
            }, () =>
            {
                // Remote calendar images are requested before the menu opens only when they are
                // not already loaded, so repeated clicks do not reload them.
                if (!Singleton<CalendarManager>.Instance.HasLoadedRemoteImages())
                {
                    Singleton<CalendarManager>.Instance.LoadCalendar();
                }

                MenuManager.Instance.Show<CalendarMenu>();
            });
        }

        public override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // Snaps to the default position without animation, so a scene change never keeps the
            // pay-table offset.
            MoveForPayTable(false, false);

            ShowForScene();
        }

        public override void OnMenuActiveStateChanged(BaseMenu menu, bool active)
        {
            // The reward badge is refreshed on every menu change. This happens before the filter
            // below, which limits showing and hiding to bottom menus, the calendar menu and the
            // chest popup.
            HandleAlert();

            if (menu.MenuType != MenuType.BOTTOM &&
                menu.name != nameof(CalendarMenu) &&
                menu.name != nameof(ChestPopupMenu)
            ) return;
            switch (active)
            {
                case true:
                    Hide();
                    break;

                default:
                    ShowForScene();
                    break;
            }
        }

        private void ShowForScene()
        {
            Scene currentScene = SceneManager.GetActiveScene();

            switch (currentScene.name)
            {
                case SceneNames.SLOTS_SCENE:
                case SceneNames.BLACKJACK_SCENE:
                case SceneNames.WORLD_SCENE:
                    Show();
                    break;

                default:
                    Hide();
                    break;
            }
        }

        public override void OnShownAnimatedTrophy(Spot spot)
        {
            Hide();
            Hold = true;
        }

        public override void OnRemoteImagesNotLoadedCorrectly()
        {
            Hide();
        }

        public override void OnCalendarActivatedDuringIntro()
        {
            Show();
        }

        public override void OnCalendarDayObjectiveCompleted(CalendarDay day)
        {
            print("OnCalendarDayObjectiveCompleted");
            HandleAlert();
        }

        public override void OnCalendarDayObjectiveUpdated(CalendarDay day)
        {
            ShowProgress();
            m_ShowNewProgress = true;
        }

        private void HandleDate()
        {
            // Day of month from the device's local clock.
            m_Date.text = DateTime.Now.Day.ToString();
        }

        public override void OnAmountOfRewardsToClaimChanged(int amount)
        {
            SetAlert(amount);
        }

        private void HandleAlert()
        {
            int amountToClaim = Singleton<CalendarManager>.Instance.GetAmountOfRewardsToClaim();
            SetAlert(amountToClaim);
        }

        private void SetAlert(int amountToClaim)
        {
            // A count of zero or below hides the badge; a positive count shows it with the number.
            if (amountToClaim > 0)
            {
                m_Alert.SetActive(true);
                m_AlertAmount.text = amountToClaim.ToString();
            }
            else m_Alert.SetActive(false);
        }

        private void ShowProgress()
        {
            var day = Singleton<CalendarManager>.Instance.GetCurrentDay();
            // Nothing is shown when there is no current day or once it has been claimed.
            if (day == null || day.claimed) return;
            ShowProgress(day.objective);
        }

        private void ShowProgress(CalendarObjective calendarObjective)
        {
            // Rounds the percentage up and caps it at 100. For example, progress 3 of target 7
            // gives 300/7 = 42.86, shown as 43, and 9 of 7 gives 129, which is capped to 100.
            int progress = Mathf.CeilToInt(100f * calendarObjective.progress / calendarObjective.target);
            if (progress > 100) progress = 100;
            if (m_LastProgressShown == progress) return;
            m_LastProgressShown = progress;
            m_Message.Show(progress);
        }
    }
}
