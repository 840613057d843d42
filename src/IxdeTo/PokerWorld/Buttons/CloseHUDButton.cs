/*
 * Drives the HUD close button for bottom menus. It appears only while a bottom menu is open that
 * doesn't ask to hide it, and a click hides the most recently opened bottom menu. Scene loads and
 * animated trophies hide it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Buttons
{
    public class CloseHUDButton : BaseHUDButton
    {
        /// <summary>
        /// Last bottom menu reported open. It is cleared after a click, so a second click only
        /// plays the sound.
        /// </summary>
        private BaseMenu m_MenuUsingCloseButton;

        public override void Show()
        {
            // Show is ignored unless a bottom menu is open.
            if (MenuManager.Instance.IsMenuOpenByType(MenuType.BOTTOM)) base.Show();
        }

        public override void Hide()
        {
            base.Hide();
        }

        public override void OnClick()
        {
            if (m_MenuUsingCloseButton != null)
            {
                m_MenuUsingCloseButton.Hide();
                m_MenuUsingCloseButton = null;
            }
            if (SoundManager.Instance) SoundManager.Instance.PlaySound(SoundNames.BUTTON_CLICK);
        }

        public override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            Hide();
        }

        public override void OnMenuActiveStateChanged(BaseMenu menu, bool active)
        {
            if (menu.MenuType != MenuType.BOTTOM) return;
            switch (active)
            {
                case true:
                    m_MenuUsingCloseButton = menu;
                    switch (menu.hideCloseButton)
                    {
                        case true:
                            Hide();
                            break;

                        default:
                            Show();
                            break;
                    }
                    break;

                default:
                    Hide();
                    break;
            }
        }

        public override void OnShownAnimatedTrophy(Spot spot)
        {
            Hide();
        }
    }
}
