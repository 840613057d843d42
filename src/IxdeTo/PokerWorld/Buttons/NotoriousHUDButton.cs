/*
 * HUD button that opens NotoriousMenu. It is shown in "WorldSceneNewV3" once the player has won
 * more matches than m_ShowAfterMatchesWon, and hidden while a bottom menu is open. On each Show it
 * refreshes an alert that is lit when the player above the user is AVAILABLE. After the first win
 * it shows a one-time tip, but only on a Show that follows a trophy click.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace IxdeTo.PokerWorld.Buttons
{
    public class NotoriousHUDButton : BaseHUDButton
    {
        [SerializeField]
        private GameObject m_Alert;
        [SerializeField]
        private ButtonTip m_Tip;

        /// <summary>
        /// Compared with &lt;=, so with 0 the button appears only after at least one win. Show
        /// returns before base.Show, leaving the active state unchanged rather than hiding.
        /// </summary>
        private const int m_ShowAfterMatchesWon = 0;

        /// <summary>
        /// Gates the tip: OnClickedTrophy sets it and OnShownAnimatedTrophy clears it, so the tip
        /// can only appear on a Show after a trophy click.
        /// </summary>
        private bool m_CanShowTip = false;

        /// <summary>
        /// Order matters: the alert is refreshed, then base.Show may activate the object, then
        /// TryToShowTip runs, because the tip requires activeInHierarchy to be true.
        /// </summary>
        public override void Show()
        {
            if (Singleton<Statistics>.Instance.data.totalMatchesWon <= m_ShowAfterMatchesWon)
                return;

            CheckChallenge();
            base.Show();
            TryToShowTip();
        }

        /// <summary>
        /// The tip is hidden even when Hold stops base.Hide from deactivating the button.
        /// </summary>
        public override void Hide()
        {
            m_Tip.Hide(false, false);
            base.Hide();
        }

        /// <summary>
        /// Shows the tip at most once. Example: with exactly 1 win, shownNotorious false and the
        /// button active, the tip is shown and shownNotorious set to true, so every later call
        /// skips it. With 2 or more wins it is never shown.
        /// </summary>
        private void TryToShowTip()
        {
            if (m_CanShowTip == false) return;
            if (Singleton<Statistics>.Instance.data == null || Singleton<ButtonTips>.Instance.Data == null) return;

            if (Singleton<Statistics>.Instance.data.totalMatchesWon == 1 && Singleton<ButtonTips>.Instance.Data.shownNotorious == false && gameObject.activeInHierarchy)
            {
                m_Tip.Show();
                m_Tip.ShowTexts(LanguageManager.GetText("TIP_TITLE_NOTORIOUS").ToUpper(), LanguageManager.GetText("TIP_CONTENT_NOTORIOUS"));
                m_Tip.ShowImage(ButtonTipType.Notorious);
                Singleton<ButtonTips>.Instance.Data.shownNotorious = true;
            }
        }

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
            string sName = SceneManager.GetActiveScene().name;

            if (sName.Equals("WorldSceneNewV3", System.StringComparison.Ordinal))
                Show();
            else
                Hide();
        }

        /// <summary>
        /// With no NotoriousList instance, the alert is switched off rather than left in its
        /// previous state.
        /// </summary>
        private void CheckChallenge()
        {
            if (NotoriousList.Instance == null)
            {
                m_Alert.SetActive(false);
                return;
            }

            // The alert reflects only the state of the player directly above the user.
            bool active = NotoriousList.Instance.GetPlayerState(NotoriousList.Instance.GetPlayerAboveUser()) == NotoriousPlayerState.AVAILABLE;

            m_Alert.SetActive(active);
        }

        public override void OnClick()
        {
            MenuManager.Instance.Show<NotoriousMenu>();
        }

        public override void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
        {
            ShowIfWorldScene();
        }

        public override void OnShownAnimatedTrophy(Spot spot)
        {
            Hide();
            m_CanShowTip = false;
            Hold = true;
        }

        /// <summary>
        /// The flag is set before the base call, so a Show triggered by the release branch can
        /// display the tip.
        /// </summary>
        public override void OnClickedTrophy(Spot spot)
        {
            m_CanShowTip = true;
            base.OnClickedTrophy(spot);
        }

        public override void OnStatusSymbolBought(StatusSymbolInfo info)
        {
            CheckChallenge();
        }

        public override void OnSpotCompleted(Spot spot)
        {
            CheckChallenge();
        }
    }
}
