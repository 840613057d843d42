/*
 * Drives the HUD status-symbol button, which opens the status symbol menu. It appears only in the
 * world scene, and only once the player has won more than two matches. A one-time tip can appear
 * on Show, gated by m_CanShowTip, which a shown trophy animation clears and a trophy click sets.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace IxdeTo.PokerWorld.Buttons
{
    public class StatusSymbolHUDButton : BaseHUDButton
    {
        [SerializeField] private ButtonTip m_Tip;
        /// <summary>
        /// False until a trophy is clicked, and cleared again when a trophy animation is shown.
        /// </summary>
        private bool m_CanShowTip;

        private const int m_ShowAfterMatchesWon = 2;

        public override void Show()
        {
            // The check is more than 2 wins, so the button first appears at 3 wins.
            if (Statistics.Instance.data.totalMatchesWon > m_ShowAfterMatchesWon)
            {
                base.Show();

                TryToShowTip();
            }
        }


        private void TryToShowTip()
        {
            if (!m_CanShowTip)
            {
                return;
            }

            if (Statistics.Instance.data == null)
            {
                return;
            }

            if (ButtonTips.Instance.Data == null)
            {
                return;
            }

            // The tip shows only at exactly 3 wins, only while ButtonTips says it has not been
            // shown yet, and only if the button is active in the hierarchy.
            if (Statistics.Instance.data.totalMatchesWon == 3 && !ButtonTips.Instance.Data.shownStatus)
            {
                if (gameObject.activeInHierarchy)
                {
                    m_Tip.Show();
                    m_Tip.ShowTexts(LanguageManager.GetText("TIP_TITLE_STATUS").ToUpper(), LanguageManager.GetText("TIP_CONTENT_STATUS"));
                    m_Tip.ShowImage(ButtonTipType.StatusSymbol);
                }
            }
        }


        public override void Hide()
        {
            // The tip hides together with the button, so it does not stay up after the button is
            // hidden.
            m_Tip.Hide(false, false);

            base.Hide();
        }


        public override void OnMenuActiveStateChanged(BaseMenu menu, bool active)
        {
            if (menu.MenuType == MenuType.BOTTOM)
            {
                if (active)
                {
                    Hide();
                }
                else
                {
                    // The button reappears after a bottom menu closes only in the world scene, and
                    // Show still applies the win threshold.
                    ShowIfWorldScene();
                }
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


        public override void OnClick()
        {
            MenuManager.Instance.Show<StatusSymbolMenu>();
        }


        public override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            ShowIfWorldScene();
        }


        public override void OnShownAnimatedTrophy(Spot spot)
        {
            Hide();
            m_CanShowTip = false;
            Hold = true;
        }


        public override void OnClickedTrophy(Spot spot)
        {
            m_CanShowTip = true;

            base.OnClickedTrophy(spot);
        }
    }
}
