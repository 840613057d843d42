/*
 * Drives the chips button on the HUD. It shows the player's chip total, opens the shop on the
 * chips tab, and shows a badge when chip offers are active. The displayed amount is kept in
 * m_ChipsShowingAmount. When a chip particle arrives, the label counts up from that value to the
 * player's current chips, and manual refreshes are ignored during the count so they don't
 * overwrite it. While a bottom menu is open, its flags decide visibility, label and
 * interactability, and closing it restores them. A finished interstitial can arm a one-shot
 * remove-ads message that appears when the next poker hand is dealt.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Buttons
{
    public class ChipsHUDButton : BaseHUDButton
    {
        [SerializeField]
        private Text m_Label;
        [SerializeField]
        private GameObject m_Plus;
        [SerializeField]
        private GameObject m_Alert;
        [SerializeField]
        [Space]
        private ShopButtonMessage m_Message;

        /// <summary>
        /// Last chip total written to the label, or being tweened to; it is the start value of the
        /// next count tween.
        /// </summary>
        private long m_ChipsShowingAmount;
        private bool m_Tweening;
        private bool m_ShowAlert;
        private float m_CountSpeed = 1f;

        /// <summary>
        /// Set by OnInterstitialFinished and consumed by the next deal of player cards.
        /// </summary>
        private bool m_ShowRemoveAddsMessageOnPokerStart;

        /// <summary>
        /// Last shop tab reported by OnShopTabChanged; OnClick uses it to skip switching to the tab
        /// already shown.
        /// </summary>
        private ShopMenu.ShopTab m_ShopTab;

        public override void Show()
        {
            base.Show();
            SetAlertState();
        }

        private void SetAlertState()
        {
            // The badge needs two things: the CHIPS alert flag set in
            // OnShopAlertActiveStateChanged, and an active chip offer. Without an OfferManager,
            // the badge keeps its current state.
            if (m_ShowAlert == false)
            {
                m_Alert.SetActive(false);
                return;
            }
            if (OfferManager.Instance == null) return;
            m_Alert.SetActive(OfferManager.Instance.ActiveOffersContain(ShopProductCurrencyType.CHIPS));
        }

        public override void Hide()
        {
            base.Hide();
        }

        public override void OnClick()
        {
            // If the shop is already open on the chips tab, a click does nothing and plays no
            // sound; on any other tab it switches to chips.
            if (MenuManager.Instance.MenuOpen(nameof(ShopMenu)))
            {
                if (m_ShopTab == ShopMenu.ShopTab.CHIPS) return;
                MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.CHIPS, string.Empty, false);
                SoundManager.Instance.PlaySound(SoundNames.BUTTON_CLICK);
            }
            else
            {
                MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.CHIPS, "hudChip");
                SoundManager.Instance.PlaySound(SoundNames.BUTTON_CLICK);
            }
        }

        public override void OnSetUserInfoManual(UserInfo userInfo)
        {
            // Skipped while a count tween runs, so the label is not overwritten mid-animation.
            if (m_Tweening) return;

            m_ChipsShowingAmount = userInfo.TotalChips;
            m_Label.text = UITools.StringFormatCurrency(m_ChipsShowingAmount);
        }

        public override void OnParticleReachedChips(object sender, ParticleEventArgs e)
        {
            // Particles arriving during a count are ignored; the completion callback clears
            // m_Tweening.
            if (m_Tweening) return;
            m_Tweening = true;
            UITools.TweenChips(m_Label, m_ChipsShowingAmount, PlayerManager.Instance.UserChips, m_CountSpeed, true, () =>
            {
                m_Tweening = false;
            });
            // The stored amount jumps to the target at once, so the next tween or refresh starts
            // from the new total.
            m_ChipsShowingAmount = PlayerManager.Instance.UserChips;
            SoundManager.Instance.PlaySound(SoundNames.ADD_CHIP, 0f, 0.6f, 2f, false);
            SoundManager.Instance.StopAudioAfter(SoundNames.ADD_CHIP, 1f);
        }

        public override void OnShopAlertActiveStateChanged(ShopProductCurrencyType type, bool state)
        {
            // Only a CHIPS alert changes the flag, but the badge is re-evaluated for every type.
            if (type == ShopProductCurrencyType.CHIPS) m_ShowAlert = state;
            SetAlertState();
        }

        public override void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // The tween flag is cleared first so the refresh below is not skipped. Full
            // interactability and the label are then restored before visibility is decided by
            // scene.
            m_Tweening = false;
            OnSetUserInfoManual(PlayerManager.Instance.UserInfo);
            SetFullyEnabled();

            ShowForScene();
        }

        public override void OnClickedTrophy(Spot spot)
        {
            // A main-spot trophy click makes the message non-interactable before the base
            // handling.
            if (spot.spotType == SpotType.MainSpot) m_Message.Interactable = false;
            base.OnClickedTrophy(spot);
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

        public override void OnMenuActiveStateChanged(BaseMenu menu, bool active)
        {
            // Only bottom menus matter. While one is open, its flags choose visibility, label and
            // interactability. When it closes, the button is shown and becomes interactable. The
            // total is refreshed if the closing menu is the shop, and the label returns everywhere
            // except the poker scene.
            if (menu.MenuType != MenuType.BOTTOM) return;
            switch (active)
            {
                case true:
                    if (menu.showChipsButton)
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
                    Show();
                    break;
            }

            var isPokerScene = SceneManager.GetActiveScene().name == SceneNames.POKER_SCENE;
            m_Label.gameObject.SetActive(active
                ? menu.showChipsLabel
                : !isPokerScene
            );

            var isInteractable = active
                ? menu.chipsButtonInteractable
                : true;
            SetInteractable(isInteractable);
        }
        public override void PokerRoomDealPlayerCards(PokerPlayerInfo arg1, System.Collections.Generic.List<CardInfo> arg2, int arg3)
        {
            //Show remove ad message
            if (m_ShowRemoveAddsMessageOnPokerStart)
            {
                m_ShowRemoveAddsMessageOnPokerStart = false;
                // The flag is consumed even when the button is not interactable, so the message is
                // dropped rather than delayed.
                if (Button.interactable)
                    m_Message.Show(ShopButtonMessageType.REMOVE_ADS);
            }
        }

        public override void OnInterstitialFinished(bool showedAd)
        {
            m_ShowRemoveAddsMessageOnPokerStart = false;
            if (!showedAd) return;
            // The message is armed when the interstitial count is a perfect square, such as 1, 4,
            // 9 or 16. So the 9th ad arms it and the 10th does not. The flag is cleared first, so
            // an interstitial with no ad shown disarms a pending message.
            if (IsPerfectSquare(Singleton<AdManager>.Instance.InterstitialShownCount)) m_ShowRemoveAddsMessageOnPokerStart = true;
        }

        public override void OnOfferAddedToShop()
        {
            SetAlertState();
            if (Button.interactable)
                m_Message.Show(ShopButtonMessageType.OFFER_ADDED);
        }

        public override void OnShopUpdated(int rewardIncreasePercentage)
        {
            if (Button.interactable)
                m_Message.Show(ShopButtonMessageType.SHOP_UPDATE, rewardIncreasePercentage);
        }

        public override void OnShopTabChanged(ShopMenu.ShopTab shopTab)
        {
            m_ShopTab = shopTab;
        }

        private bool IsPerfectSquare(int numberToCheck)
        {
            // True when the square root has no fractional part: 16 gives 4.0 and passes, 15 gives
            // 3.87 and fails.
            return Mathf.Sqrt(numberToCheck) % 1 == 0;
        }

        private void SetFullyEnabled()
        {
            SetInteractable(true);
            m_Label.gameObject.SetActive(true);
        }

        private void SetInteractable(bool interactable)
        {
            Button.interactable = interactable;
            // The plus icon follows the button's interactability.
            m_Plus.SetActive(interactable);
        }
    }
}
