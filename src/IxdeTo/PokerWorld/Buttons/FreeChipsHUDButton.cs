/*
 * HUD button that opens FreeChipsMenu. It is shown only while the active scene is
 * "WorldSceneNewV3" and no bottom menu is open. A daily-challenge change lights its alert once the
 * player has played at least one match, and for level-up or completion notices it also shows a
 * message. Showing the button or clicking it clears the alert.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace IxdeTo.PokerWorld.Buttons
{
    public class FreeChipsHUDButton : BaseHUDButton
    {
        [SerializeField]
        private GameObject m_Alert;
        [SerializeField]
        private FreeChipsMessage m_Message;

        /// <summary>
        /// The alert is cleared and DailyChallengeButtonIsAvailable is called even when Hold makes
        /// base.Show return without activating the button.
        /// </summary>
        public override void Show()
        {
            m_Alert.SetActive(false);
            Singleton<DailyChallengeManager>.Instance.DailyChallengeButtonIsAvailable();
            base.Show();
        }

        public override void Hide()
        {
            base.Hide();
        }

        public override void OnClick()
        {
            MenuManager.Instance.Show<FreeChipsMenu>();
            m_Alert.SetActive(false);
        }

        /// <summary>
        /// The alert is lit even when data.showNotifications is false; that flag only suppresses
        /// the message.
        /// </summary>
        public override void OnDailyChallengeChanged(DailyChallengeNotificationType notificationType, DailyChallengeData data)
        {
            // Ignores changes while the button is not visible in the hierarchy, and before the
            // first match (totalMatchesPlayed of 0 or less).
            if (gameObject.activeInHierarchy == false) return;
            if (Singleton<Statistics>.Instance.data.totalMatchesPlayed <= 0) return;

            m_Alert.SetActive(true);

            if (data.showNotifications == false) return;

            // Only LEVEL_UP, COMPLETED_1 and COMPLETED_2 produce a message; every other type stops
            // after the alert.
            switch (notificationType)
            {
                case DailyChallengeNotificationType.LEVEL_UP:
                case DailyChallengeNotificationType.COMPLETED_1:
                case DailyChallengeNotificationType.COMPLETED_2:
                    m_Message.Show(notificationType, data);
                    break;
                default:
                    break;
            }
        }

        public override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            ShowIfWorldScene();
        }

        /// <summary>
        /// Opening a bottom menu hides the button. Closing one re-checks the scene instead of
        /// showing unconditionally, so the button stays hidden outside the world scene.
        /// </summary>
        public override void OnMenuActiveStateChanged(BaseMenu menu, bool active)
        {
            if (menu.MenuType == MenuType.BOTTOM)
            {
                if (active == true)
                    Hide();
                else
                    ShowIfWorldScene();
            }
        }

        private void ShowIfWorldScene()
        {
            // Exact ordinal comparison: any other scene name, including one differing only in
            // case, hides the button.
            string sName = SceneManager.GetActiveScene().name;

                if (sName.Equals("WorldSceneNewV3", System.StringComparison.Ordinal))
                    Show();
                else
                    Hide();
        }

        /// <summary>
        /// Hide must come before Hold, since Hide is ignored once Hold is set. The lock holds until
        /// a base handler clears Hold, such as OnIntroCompleted, OnClusterAnimationCompleted or the
        /// release branch of OnClickedTrophy.
        /// </summary>
        public override void OnShownAnimatedTrophy(Spot spot)
        {
            Hide();
            Hold = true;
        }

    }
}
