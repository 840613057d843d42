/*
 * Drives the tickets button on the HUD. It shows the player's ticket total, opens the shop on the
 * tickets tab, and shows a badge while active offers include tickets. It is visible only in the
 * world scene unless an open bottom menu overrides it. That menu's flags choose visibility, label
 * and interactability, and closing it restores them. Ticket particles count the label up from the
 * stored amount to the current total, and manual refreshes are held off during the count.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Buttons
{
    public class TicketsHUDButton : BaseHUDButton
    {
        [SerializeField]
        private Text m_Label;
        [SerializeField]
        private GameObject m_Plus;
        [SerializeField]
        private GameObject m_Alert;

        /// <summary>
        /// Last ticket total written to the label, or being tweened to; it is the start value of
        /// the next count.
        /// </summary>
        private long m_TicketsShowingAmount;
        private bool m_Tweening;
        private float m_CountSpeed = .5f;
        private ShopMenu.ShopTab m_ShopTab;

        public override void Show()
        {
            base.Show();
            SetAlertState();
        }

        public override void Hide()
        {
            base.Hide();
        }

        private void SetAlertState()
        {
            // There is no separate alert flag: the badge depends only on active ticket offers, and
            // stays as it is when there is no OfferManager.
            if (OfferManager.Instance == null) return;
            m_Alert.SetActive(OfferManager.Instance.ActiveOffersContain(ShopProductCurrencyType.TICKET));
        }

        public override void OnClick()
        {
            // If the shop is already showing tickets, a click does nothing, not even the sound.
            if (MenuManager.Instance.MenuOpen(nameof(ShopMenu)))
            {
                if (m_ShopTab == ShopMenu.ShopTab.TICKETS) return;
                MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.TICKETS, string.Empty, false);
                SoundManager.Instance.PlaySound(SoundNames.BUTTON_CLICK);
            }
            else
            {
                MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.TICKETS, "hudTicket");
                SoundManager.Instance.PlaySound(SoundNames.BUTTON_CLICK);
            }
        }

        public override void OnSetUserInfoManual(UserInfo userInfo)
        {
            if (m_Tweening) return;

            m_TicketsShowingAmount = userInfo.TotalTickets;
            // Written as a plain number, without currency formatting.
            m_Label.text = m_TicketsShowingAmount.ToString();
        }

        public override void OnParticleReachedTickets(object sender, ParticleEventArgs e)
        {
            // Particles arriving during a count are ignored. The stored amount jumps to the target
            // at once, so the next count starts from the new total.
            if (m_Tweening) return;
            m_Tweening = true;
            UITools.TweenTickets(m_Label, m_TicketsShowingAmount, PlayerManager.Instance.UserTickets, m_CountSpeed, () =>
            {
                m_Tweening = false;
            }
            );
            m_TicketsShowingAmount = PlayerManager.Instance.UserTickets;
            SoundManager.Instance.PlaySound(SoundNames.ADD_CHIP, 0f, 0.6f, 2f, false);
            SoundManager.Instance.StopAudioAfter(SoundNames.ADD_CHIP, 1f);
        }

        public override void OnShopAlertActiveStateChanged(ShopProductCurrencyType type, bool state)
        {
            // The event arguments are ignored; the badge is re-read from active offers.
            SetAlertState();
        }

        public override void OnOfferAddedToShop()
        {
            SetAlertState();
        }

        public override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // The tween flag is cleared first so the refresh below is not skipped.
            m_Tweening = false;
            OnSetUserInfoManual(PlayerManager.Instance.UserInfo);

            ShowIfWorldScene();
            m_Label.gameObject.SetActive(true);
        }

        public override void OnMenuActiveStateChanged(BaseMenu menu, bool active)
        {
            if (menu.MenuType != MenuType.BOTTOM) return;
            switch (active)
            {
                case true:
                    if (menu.showTicketsButton)
                    {
                        Show();
                    }
                    else
                    {
                        Hide();
                    }
                    break;

                case false:
                    if (menu.name == nameof(ShopMenu))
                    {
                        OnSetUserInfoManual(PlayerManager.Instance.UserInfo);
                    }
                    // When a bottom menu closes, visibility falls back to the world-scene rule;
                    // the total is refreshed only when the closing menu is the shop.
                    ShowIfWorldScene();
                    break;
            }

            m_Label.gameObject.SetActive(active ?
                menu.showTicketsLabel
                : true);

            var isInteractable = active ?
                menu.ticketsButtonInteractable
                : true;
            Button.interactable = isInteractable;
            // The plus icon follows the button's interactability.
            m_Plus.SetActive(isInteractable);
        }

        private void ShowIfWorldScene()
        {
            Scene currentScene = SceneManager.GetActiveScene();

            switch(currentScene.name)
            {
                case SceneNames.WORLD_SCENE:
                    Show();
                    break;

                default:
                    Hide();
                    break;
            }
        }

        public override void OnShopTabChanged(ShopMenu.ShopTab shopTab)
        {
            m_ShopTab = shopTab;
        }
    }
}
