/*
 * Drives a HUD button that opens and closes a slide-out mini menu of sub-buttons in the world
 * scene. OnClick is the single toggle: it swaps the button sprite and rotation, refreshes the
 * alert badge, stops running tweens, plays a sound and runs the open or close animation, then
 * flips m_MiniMenuOpen. Escape, opening the hamburger menu and sub-button clicks close the menu by
 * calling OnClick only while it is open. Scene loads and bottom-menu changes show the button only
 * in the world scene.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Buttons
{
    public class BoatHUDButton : BaseHUDButton
    {
        [SerializeField] private RectTransform m_SideImage;
        [SerializeField] private Image m_DefaultButtonImage;

        [SerializeField] private Sprite m_MenuOpenSprite;
        [SerializeField] private Sprite m_MenuClosedSprite;

        [SerializeField] private Image m_AlertImage;

        [SerializeField] private Button m_MiniMenuBgClick;

        /// <summary>
        /// Ordered sub-buttons. Index i sets each one's slot height (i * 149) and its animation
        /// delay, and each sub-button must carry a RectTransform and a CanvasGroup for the tweens.
        /// </summary>
        [SerializeField] private List<MiniMenuSubButtonBase> m_MiniMenuSubButtonBases = new List<MiniMenuSubButtonBase>();

        /// <summary>
        /// OnClick reads this flag before flipping it, so every helper it calls sees the state from
        /// before the toggle.
        /// </summary>
        private bool m_MiniMenuOpen;

        public override void Show()
        {
            base.Show();
        }


        public override void Hide()
        {
            base.Hide();
        }


        public override void OnClick()
        {
            if (!m_MiniMenuOpen)
            {
                // The background click catcher is active only while the menu is open.
                m_MiniMenuBgClick.gameObject.SetActive(true);

                float buttonAnchorX = SafeAreaManager.Instance.SafeArea.x / 2f;

                // The open sprite is shown rotated 90 degrees, and closing restores the closed
                // sprite at 0.
                AdjustSprite(m_MenuOpenSprite, 90);
                // This runs while the flag is still false, so opening always hides the alert
                // badge.
                CheckForAlerts();
                // Stops tweens from an unfinished open or close, so the new animation starts from
                // the current positions without a competing tween.
                KillTweens();
                SoundManager.Instance.PlaySound("ButtonClick");
                AnimateOpeningMenu();
                m_MiniMenuOpen = true;
            }
            else
            {
                m_MiniMenuBgClick.gameObject.SetActive(false);
                AdjustSprite(m_MenuClosedSprite, 0);
                // This runs while the flag is still true, so closing re-shows the badge if any
                // sub-button is in ALERT.
                CheckForAlerts();
                KillTweens();
                SoundManager.Instance.PlaySound("OpenMenu");
                AnimateClosingMenu();
                m_MiniMenuOpen = false;
            }
        }


        public override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            ShowIfWorldScene();
        }


        public override void OnMenuActiveStateChanged(BaseMenu menu, bool active)
        {
            // Only bottom menus matter here. The button hides while one is open and, when it
            // closes, reappears only if the world scene is active.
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


        private void ShowIfWorldScene()
        {
            Scene activeScene = SceneManager.GetActiveScene();
            // The scene name must match exactly, and any other active scene hides the button.
            switch (activeScene.name)
            {
                case "WorldSceneNewV3": Show(); break;
                default: Hide(); break;
            }
        }


        public override void OnShownAnimatedTrophy(Spot spot)
        {
            Hide();
            Hold = true;
        }


        public override void OnEscapeClicked()
        {
            // OnClick toggles, so this open check makes Escape only close the menu, never open it.
            if (m_MiniMenuOpen)
            {
                OnClick();
            }
        }


        public override void OnHamburgerMenuActiveStateChanged(bool active)
        {
            // Opening the hamburger menu closes the mini menu, and closing the hamburger menu
            // changes nothing.
            if (active && m_MiniMenuOpen)
            {
                OnClick();
            }
        }


        public override void OnMiniMenuSubButtonStateChanged(MiniMenuSubButtonState subButtonState)
        {
            // Sets the badge from this one reported state alone, without checking the other
            // sub-buttons or whether the menu is open.
            if (subButtonState == MiniMenuSubButtonState.ALERT)
            {
                m_AlertImage.gameObject.SetActive(true);
            }
            else
            {
                m_AlertImage.gameObject.SetActive(false);
            }
        }


        public override void OnMiniMenuSubButtonClicked()
        {
            if (m_MiniMenuOpen)
            {
                OnClick();
            }
        }


        private void AdjustSprite(Sprite sprite, int zRotation)
        {
            m_DefaultButtonImage.sprite = sprite;
            m_DefaultButtonImage.transform.localRotation = Quaternion.Euler(0, 0, zRotation);
        }


        private void CheckForAlerts()
        {
            // A closed menu (as seen before the toggle) clears the badge. Otherwise the first
            // sub-button in ALERT shows it, and with none in ALERT the badge keeps its current
            // state.
            if (!m_MiniMenuOpen)
            {
                m_AlertImage.gameObject.SetActive(false);
                return;
            }

            for (int i = 0; i < m_MiniMenuSubButtonBases.Count; i++)
            {
                if (m_MiniMenuSubButtonBases[i].MiniMenuSubButtonState == MiniMenuSubButtonState.ALERT)
                {
                    m_AlertImage.gameObject.SetActive(true);
                    return;
                }
            }
        }


        private void KillTweens()
        {
            for (int i = 0; i < m_MiniMenuSubButtonBases.Count; i++)
            {
                // Kills without completing, so positions and alpha stay where the tween left them.
                m_MiniMenuSubButtonBases[i].GetComponent<RectTransform>().DOKill();
                m_MiniMenuSubButtonBases[i].GetComponent<CanvasGroup>().DOKill();
            }

            m_SideImage.DOKill();
        }


        private void AnimateOpeningMenu()
        {
            for (int i = 0; i < m_MiniMenuSubButtonBases.Count; i++)
            {
                // Each sub-button is hidden, placed one slot below its target (y = i * 149) and
                // made transparent before the staggered tweens start.
                m_MiniMenuSubButtonBases[i].gameObject.SetActive(false);
                m_MiniMenuSubButtonBases[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, i * 149);
                m_MiniMenuSubButtonBases[i].GetComponent<CanvasGroup>().alpha = 0;
            }

            m_SideImage.gameObject.SetActive(false);
            // The side image jumps off to x 272 and then slides in to x 22 over 0.33 s.
            m_SideImage.anchoredPosition = new Vector2(272f, 462.5f);
            m_SideImage.gameObject.SetActive(true);
            m_SideImage.DOAnchorPos(new Vector2(22f, 462.5f), 0.33f).SetEase(Ease.OutExpo);

            for (int i = 0; i < m_MiniMenuSubButtonBases.Count; i++)
            {
                m_MiniMenuSubButtonBases[i].gameObject.SetActive(true);
                // Each sub-button rises by one slot in a stagger. For i = 2 it moves from y 298 to
                // 447 starting at 0.2 s, and fades in from 0.25 s over 0.2 s.
                m_MiniMenuSubButtonBases[i].GetComponent<RectTransform>()
                                      .DOAnchorPos(new Vector2(0f, (1 + i) * 149), 0.33f)
                                      .SetEase(Ease.OutBack)
                                      .SetDelay(i * 0.1f);

                m_MiniMenuSubButtonBases[i].GetComponent<CanvasGroup>().DOFade(1f, 0.2f).SetDelay(0.05f + (i * 0.1f));
            }
        }


        private void AnimateClosingMenu()
        {
            // The loop runs from the last index down, but each delay still uses i * 0.1, so lower
            // indices start moving first.
            for (int i = m_MiniMenuSubButtonBases.Count - 1; i >= 0; i--)
            {
                // A local copy, so each completion callback deactivates its own sub-button.
                GameObject menuObject = m_MiniMenuSubButtonBases[i].gameObject;

                // Drops each sub-button back one slot from wherever it is and deactivates it when
                // the move ends.
                m_MiniMenuSubButtonBases[i].GetComponent<RectTransform>()
                                      .DOAnchorPos(new Vector2(0f, (i * 149)), 0.33f)
                                      .SetEase(Ease.InBack)
                                      .SetDelay(i * 0.1f)
                                      .OnComplete(() => menuObject.SetActive(false));

                // The fade-out starts at 0.3 s + i * 0.1 and lasts 0.1 s, near the end of that
                // sub-button's move.
                m_MiniMenuSubButtonBases[i].GetComponent<CanvasGroup>().DOFade(0f, 0.1f).SetDelay(0.3f + (i * 0.1f));
            }

            // The side image leaves after the sub-buttons. With 4 sub-buttons its delay is 0.2 + 2
            // * 0.1 = 0.4 s, so it is off screen and deactivated at 0.73 s.
            m_SideImage.DOAnchorPos(new Vector2(272f, 462.5f), 0.33f).SetEase(Ease.InExpo).SetDelay(0.2f + ((m_MiniMenuSubButtonBases.Count - 2) * 0.1f)).OnComplete(() =>
            {
                m_SideImage.gameObject.SetActive(false);
            });
        }
    }
}
