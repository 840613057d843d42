/*
 * Base Unity component for HUD buttons. In Awake it subscribes one virtual handler to each static
 * game event it listens to, and OnDestroy removes each of them, so subclasses react by overriding
 * only the handlers they need. Show and Hide switch the GameObject on and off unless Hold is set.
 * The intro, trophy, cluster and Vegas handlers work together through Hold, Button.interactable
 * and CanvasGroup alpha (faded with DOTween) to keep buttons hidden and unclickable during those
 * sequences and to bring them back afterwards. Most other handlers are empty hooks.
 */
using DG.Tweening;
using IxdeTo.PokerWorld.Chests;
using IxdeTo.PokerWorld.Slots;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Buttons
{
    /// <summary>
    /// RequireComponent makes Unity add a Button and a CanvasGroup next to this component; Awake
    /// fetches both, and the intro, trophy and cluster handlers use them without null checks.
    /// </summary>
    [RequireComponent(typeof(Button))]
    [RequireComponent(typeof(CanvasGroup))]
    public class BaseHUDButton : MonoBehaviour
    {
        /// <summary>
        /// Lock flag: while true, Show and Hide return without touching the active state. The lock
        /// handlers set it, and the completion handlers clear it before calling Show, since Show
        /// would otherwise do nothing.
        /// </summary>
        public bool Hold { get; set; }
        /// <summary>
        /// Assigned in Awake from the required Button; the lock handlers switch its interactable
        /// flag.
        /// </summary>
        public Button Button { get; set; }
        /// <summary>
        /// Assigned in Awake from the required CanvasGroup; its alpha is set directly or tweened
        /// with DOFade by the lock and completion handlers.
        /// </summary>
        public CanvasGroup CanvasGroup { get; set; }

        /// <summary>
        /// Duration in seconds of every DOFade tween in this class, so a fade in or out takes about
        /// a third of a second.
        /// </summary>
        private float m_FadeSpeed = 0.33f;

        /// <summary>
        /// Every += here has a matching -= in OnDestroy. A new event must be added to both lists,
        /// or a destroyed button stays referenced by the static event and its handler keeps being
        /// called. Awake runs only once the GameObject is first active, so a button that starts
        /// inactive receives no events until then.
        /// </summary>
        void Awake()
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
            MenuManager.OnMenuActiveStateChanged += OnMenuActiveStateChanged;
            ObjectivesManager.OnObjectivesIntroduced += OnObjectivesIntroduced;
            MapEvents.OnIntroStarted += OnIntroStarted;
            MapEvents.OnIntroCompleted += OnIntroCompleted;
            MapEvents.OnCometReachedTarget += OnCometReachedTarget;
            MapEvents.OnShownAnimatedTrophy += OnShownAnimatedTrophy;
            MapEvents.OnClickedTrophy += OnClickedTrophy;
            MapEvents.OnSpotCompleted += OnSpotCompleted;
            MapEvents.OnClusterCompleted += OnClusterCompleted;
            GameEvents.OnClusterAnimationCompleted += OnClusterAnimationCompleted;
            MapEvents.OnVegasCompleted += OnVegasCompleted;
            ClusterDetector.OnClusterDetected += OnClusterDetected;
            ClusterDetector.OnClusterLostFocus += OnClusterLostFocus;
            GameEvents.OnStatusSymbolBought += OnStatusSymbolBought;
            ShopManager.OnShopUpdated += OnShopUpdated;
            AdManager.OnInterstitialFinished += OnInterstitialFinished;
            PokerEventHandler.PokerRoomDealPlayerCards += PokerRoomDealPlayerCards;
            MoveParticlesComp.ParticleReachedChips += OnParticleReachedChips;
            MoveParticlesComp.ParticleReachedTickets += OnParticleReachedTickets;
            MoveParticlesComp.ParticleReachedReputation += OnParticleReachedReputation;
            GameEvents.OnSetUserInfoManual += OnSetUserInfoManual;
            GameEvents.OnUserReputationChanged += OnUserReputationChanged;
            GameEvents.OnUserAvatarChanged += OnUserAvatarChanged;
            GameEvents.OnCanPlayQueuedReputationAnimations += OnCanPlayQueuedReputationAnimations;
            GameEvents.OnShopAlertActiveStateChanged += OnShopAlertActiveStateChanged;
            GameEvents.OnItemAdded += OnItemAdded;
            GameEvents.OnItemRemoved += OnItemRemoved;
            GameEvents.OnEscapeClicked += OnEscapeClicked;
            GameEvents.OnHamburgerMenuActiveStateChanged += OnHamburgerMenuActiveStateChanged;
            GameEvents.OnOfferAddedToShop += OnOfferAddedToShop;
            CalendarEvents.OnCalendarDayObjectiveUpdated += OnCalendarDayObjectiveUpdated;
            CalendarEvents.OnCalendarDayObjectiveCompleted += OnCalendarDayObjectiveCompleted;
            CalendarEvents.OnCalendarActivatedDuringIntro += OnCalendarActivatedDuringIntro;
            CalendarEvents.OnRemoteImagesNotLoadedCorrectly += OnRemoteImagesNotLoadedCorrectly;
            CalendarEvents.OnCalendarCompleted += OnCalendarCompleted;
            CalendarEvents.OnRemoteSettingsLoaded += OnRemoteSettingsLoaded;
            CalendarEvents.OnAmountOfRewardsToClaimChanged += OnAmountOfRewardsToClaimChanged;
            DailyChallengeManager.OnChallengeChanged += OnDailyChallengeChanged;
            SpinnerManager.OnSpinnerStateChanged += OnSpinnerStateChanged;
            MiniMenuSubButtonBase.OnMiniMenuSubButtonStateChanged += OnMiniMenuSubButtonStateChanged;
            MiniMenuSubButtonBase.OnMiniMenuSubButtonClicked += OnMiniMenuSubButtonClicked;
            ObjectivesManager.OnObjectivesManagerStateChanged += OnObjectivesManagerStateChanged;
            ObjectiveMessage.OnObjectiveMessageAnimCompleted += OnObjectiveMessageAnimCompleted;
            TimeManager.OnTimeValueUpdated += OnTimeValueUpdated;
            FriendManager.OnShowFriendsMessage += OnShowFriendsMessage;
            FriendRequestManager.OnFriendRequestsUpdated += OnFriendRequestsUpdated;
            SocialMenu.OnActiveSocialMenuContentChanged += OnActiveSocialMenuContentChanged;
            ShopMenu.OnShopTabChanged += OnShopTabChanged;
            Events.OnShowPayTable += OnSlotsPayTableShow;
            Events.OnHidePayTable += OnSlotsPayTableHide;

            // The components are cached after the subscriptions. Subclass Show and handler
            // overrides rely on these properties being set.
            Button = GetComponent<Button>();
            CanvasGroup = GetComponent<CanvasGroup>();
        }

        /// <summary>
        /// Mirrors the subscription list in Awake, one -= for each +=.
        /// </summary>
        void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            MenuManager.OnMenuActiveStateChanged -= OnMenuActiveStateChanged;
            ObjectivesManager.OnObjectivesIntroduced -= OnObjectivesIntroduced;
            MapEvents.OnIntroStarted -= OnIntroStarted;
            MapEvents.OnIntroCompleted -= OnIntroCompleted;
            MapEvents.OnCometReachedTarget -= OnCometReachedTarget;
            MapEvents.OnShownAnimatedTrophy -= OnShownAnimatedTrophy;
            MapEvents.OnClickedTrophy -= OnClickedTrophy;
            MapEvents.OnSpotCompleted -= OnSpotCompleted;
            MapEvents.OnClusterCompleted -= OnClusterCompleted;
            GameEvents.OnClusterAnimationCompleted -= OnClusterAnimationCompleted;
            MapEvents.OnVegasCompleted -= OnVegasCompleted;
            ClusterDetector.OnClusterDetected -= OnClusterDetected;
            ClusterDetector.OnClusterLostFocus -= OnClusterLostFocus;
            GameEvents.OnStatusSymbolBought -= OnStatusSymbolBought;
            ShopManager.OnShopUpdated -= OnShopUpdated;
            AdManager.OnInterstitialFinished -= OnInterstitialFinished;
            PokerEventHandler.PokerRoomDealPlayerCards -= PokerRoomDealPlayerCards;
            MoveParticlesComp.ParticleReachedChips -= OnParticleReachedChips;
            MoveParticlesComp.ParticleReachedTickets -= OnParticleReachedTickets;
            MoveParticlesComp.ParticleReachedReputation -= OnParticleReachedReputation;
            GameEvents.OnSetUserInfoManual -= OnSetUserInfoManual;
            GameEvents.OnUserReputationChanged -= OnUserReputationChanged;
            GameEvents.OnUserAvatarChanged -= OnUserAvatarChanged;
            GameEvents.OnCanPlayQueuedReputationAnimations -= OnCanPlayQueuedReputationAnimations;
            GameEvents.OnShopAlertActiveStateChanged -= OnShopAlertActiveStateChanged;
            GameEvents.OnItemAdded -= OnItemAdded;
            GameEvents.OnItemRemoved -= OnItemRemoved;
            GameEvents.OnEscapeClicked -= OnEscapeClicked;
            GameEvents.OnHamburgerMenuActiveStateChanged -= OnHamburgerMenuActiveStateChanged;
            GameEvents.OnOfferAddedToShop -= OnOfferAddedToShop;
            CalendarEvents.OnCalendarDayObjectiveUpdated -= OnCalendarDayObjectiveUpdated;
            CalendarEvents.OnCalendarDayObjectiveCompleted -= OnCalendarDayObjectiveCompleted;
            CalendarEvents.OnCalendarActivatedDuringIntro -= OnCalendarActivatedDuringIntro;
            CalendarEvents.OnRemoteImagesNotLoadedCorrectly -= OnRemoteImagesNotLoadedCorrectly;
            CalendarEvents.OnCalendarCompleted -= OnCalendarCompleted;
            CalendarEvents.OnRemoteSettingsLoaded -= OnRemoteSettingsLoaded;
            CalendarEvents.OnAmountOfRewardsToClaimChanged -= OnAmountOfRewardsToClaimChanged;
            DailyChallengeManager.OnChallengeChanged -= OnDailyChallengeChanged;
            SpinnerManager.OnSpinnerStateChanged -= OnSpinnerStateChanged;
            MiniMenuSubButtonBase.OnMiniMenuSubButtonStateChanged -= OnMiniMenuSubButtonStateChanged;
            MiniMenuSubButtonBase.OnMiniMenuSubButtonClicked -= OnMiniMenuSubButtonClicked;
            ObjectivesManager.OnObjectivesManagerStateChanged -= OnObjectivesManagerStateChanged;
            ObjectiveMessage.OnObjectiveMessageAnimCompleted -= OnObjectiveMessageAnimCompleted;
            TimeManager.OnTimeValueUpdated -= OnTimeValueUpdated;
            FriendManager.OnShowFriendsMessage -= OnShowFriendsMessage;
            FriendRequestManager.OnFriendRequestsUpdated -= OnFriendRequestsUpdated;
            SocialMenu.OnActiveSocialMenuContentChanged -= OnActiveSocialMenuContentChanged;
            ShopMenu.OnShopTabChanged -= OnShopTabChanged;
            Events.OnShowPayTable -= OnSlotsPayTableShow;
            Events.OnHidePayTable -= OnSlotsPayTableHide;
        }

        /// <summary>
        /// Virtual so subclasses can add checks or side effects. Overrides that call base.Show
        /// still run their own code when Hold blocks the activation.
        /// </summary>
        public virtual void Show()
        {
            if (Hold) return;

            gameObject.SetActive(true);
        }

        /// <summary>
        /// Like Show, this is a no-op while Hold is set. Any handler that wants to hide and then
        /// lock must call Hide before setting Hold.
        /// </summary>
        public virtual void Hide()
        {
            if (Hold) return;

            gameObject.SetActive(false);
        }
        /// <summary>
        /// Default click action is empty; FreeChipsHUDButton and NotoriousHUDButton override it to
        /// open their menus.
        /// </summary>
        public virtual void OnClick()
        {

        }
        /// <summary>
        /// Default does nothing; both subclasses in this document override it to show the button
        /// only in one scene.
        /// </summary>
        public virtual void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {

        }

        /// <summary>
        /// Default does nothing; the subclasses hide on a bottom menu opening and re-check the
        /// scene when it closes.
        /// </summary>
        public virtual void OnMenuActiveStateChanged(BaseMenu menu, bool active)
        {

        }

        public virtual void OnObjectivesIntroduced()
        {
        }

        /// <summary>
        /// Hide runs before Hold is set, because once Hold is true Hide would return early. Alpha
        /// is zeroed so the fade in OnIntroCompleted starts from fully transparent.
        /// </summary>
        public virtual void OnIntroStarted()
        {
            Hide();
            Button.interactable = false;
            Hold = true;
            CanvasGroup.alpha = 0f;
        }

        /// <summary>
        /// Hold is cleared first so the following Show is not blocked. The fade goes from the
        /// current alpha (0 after OnIntroStarted) to 1 over 0.33 s, and interaction is restored
        /// immediately rather than after the fade.
        /// </summary>
        public virtual void OnIntroCompleted()
        {
            Hold = false;
            Button.interactable = true;
            CanvasGroup.DOFade(1f, m_FadeSpeed).SetEase(Ease.Linear);
            Show();
        }

        public virtual void OnCometReachedTarget(Comet comet, Spot spot)
        {

        }

        /// <summary>
        /// Default does nothing; both subclasses hide the button and then set Hold here.
        /// </summary>
        public virtual void OnShownAnimatedTrophy(Spot spot)
        {
        }

        /// <summary>
        /// Chooses between locking and releasing based on the clicked spot.
        /// </summary>
        public virtual void OnClickedTrophy(Spot spot)
        {
            // Example: a MainSpot whose mainSpotAlreadyCompleted is false takes the first branch.
            // A completed main spot, or any other spot type, takes the else branch.
            if (spot.spotType == SpotType.MainSpot && (spot.mainSpotAlreadyCompleted == false))
            {
                // Interaction is switched off and Hold set before the fade, so the button cannot
                // be clicked or re-shown while it fades to alpha 0 over 0.33 s.
                Button.interactable = false;
                Hold = true;
                CanvasGroup.DOFade(0f, m_FadeSpeed).SetEase(Ease.Linear).OnComplete(() =>
                {
                    Hide();
                });
            }
            else
            {
                // Releases the lock so Show can activate the button. This branch does not change
                // interactable or alpha.
                Hold = false;
                Show();
            }
        }

        /// <summary>
        /// Default does nothing; NotoriousHUDButton refreshes its alert here.
        /// </summary>
        public virtual void OnSpotCompleted(Spot spot)
        {

        }

        /// <summary>
        /// The spot ID is compared with == (ordinal, case-sensitive), so only the exact ID
        /// "LASVEGAS" takes the else branch.
        /// </summary>
        public virtual void OnClusterCompleted(Spot spot)
        {
            if (spot.spotId != "LASVEGAS")
            {
                // For any other cluster, the button locks and fades out, the same way as for an
                // uncompleted main trophy.
                Hold = true;
                Button.interactable = false;
                CanvasGroup.DOFade(0f, m_FadeSpeed).SetEase(Ease.Linear).OnComplete(() =>
                {
                    Hide();
                });
            }
            else
            {
                // For LASVEGAS, Hold is cleared before Show, and alpha is reset to 0 so the fade
                // always starts from transparent. Interaction is re-enabled only in OnComplete, so
                // the button cannot be pressed mid-fade.
                Hold = false;
                Show();
                CanvasGroup.alpha = 0f;
                CanvasGroup.DOFade(1f, m_FadeSpeed).SetEase(Ease.Linear).OnComplete(() =>
                {
                    Button.interactable = true;
                });
            }
        }

        /// <summary>
        /// Counterpart to the non-Vegas branch of OnClusterCompleted. It releases the lock,
        /// activates the button and fades it in from 0, enabling clicks only once the 0.33 s fade
        /// has finished.
        /// </summary>
        public virtual void OnClusterAnimationCompleted()
        {
            Hold = false;
            Show();
            CanvasGroup.alpha = 0f;
            CanvasGroup.DOFade(1f, m_FadeSpeed).SetEase(Ease.Linear).OnComplete(() =>
            {
                Button.interactable = true;
            });
        }

        /// <summary>
        /// Same immediate lock as OnIntroStarted, with no fade: Hide runs before Hold is set, and
        /// alpha drops straight to 0.
        /// </summary>
        public virtual void OnVegasCompleted(Spot spot)
        {
            Hide();
            Button.interactable = false;
            Hold = true;
            CanvasGroup.alpha = 0f;
        }

        public virtual void OnClusterDetected(ClusterID cluster)
        {

        }

        public virtual void OnClusterLostFocus()
        {

        }

        /// <summary>
        /// Default does nothing; NotoriousHUDButton refreshes its alert here.
        /// </summary>
        public virtual void OnStatusSymbolBought(StatusSymbolInfo info)
        {
        }

        public virtual void OnShopUpdated(int increasePercentage)
        {
        }

        public virtual void OnInterstitialFinished(bool showedAd)
        {
        }

        public virtual void PokerRoomDealPlayerCards(PokerPlayerInfo arg1, System.Collections.Generic.List<CardInfo> arg2, int arg3)
        {
        }

        public virtual void OnParticleReachedChips(object sender, ParticleEventArgs e)
        {

        }

        public virtual void OnParticleReachedTickets(object sender, ParticleEventArgs e)
        {
        }

        public virtual void OnParticleReachedReputation(object sender, ParticleEventArgs e)
        {
        }

        public virtual void OnSetUserInfoManual(UserInfo userInfo)
        {
        }

        public virtual void OnUserReputationChanged(float before, float current)
        {
        }

        public virtual void OnUserAvatarChanged(Sprite avatar)
        {
        }

        public virtual void OnCanPlayQueuedReputationAnimations()
        {
        }

        public virtual void OnShopAlertActiveStateChanged(ShopProductCurrencyType type, bool state)
        {
        }

        public virtual void OnItemAdded(InventoryItem item)
        {
        }

        public virtual void OnItemRemoved(InventoryItem item)
        {
        }

        public virtual void OnEscapeClicked()
        {
        }

        public virtual void OnHamburgerMenuActiveStateChanged(bool active)
        {
        }

        public virtual void OnOfferAddedToShop()
        {
        }

        public virtual void OnCalendarDayObjectiveUpdated(CalendarDay day)
        {
        }

        public virtual void OnCalendarDayObjectiveCompleted(CalendarDay day)
        {
        }

        public virtual void OnCalendarActivatedDuringIntro()
        {
        }

        public virtual void OnRemoteImagesNotLoadedCorrectly()
        {
        }

        public virtual void OnCalendarCompleted(Chest chest)
        {
        }

        public virtual void OnRemoteSettingsLoaded()
        {
        }

        public virtual void OnAmountOfRewardsToClaimChanged(int amount)
        {
        }

        /// <summary>
        /// Default does nothing; FreeChipsHUDButton overrides it to drive its alert and message.
        /// </summary>
        public virtual void OnDailyChallengeChanged(DailyChallengeNotificationType notificationType, DailyChallengeData data)
        {
        }

        public virtual void OnSpinnerStateChanged(SpinState state)
        {
        }

        public virtual void OnMiniMenuSubButtonStateChanged(MiniMenuSubButtonState subButtonState)
        {
        }

        public virtual void OnMiniMenuSubButtonClicked()
        {
        }

        public virtual void OnObjectivesManagerStateChanged(ObjectivesManagerState state)
        {
        }

        public virtual void OnObjectiveMessagePreAnimCompleted()
        {
        }

        public virtual void OnObjectiveMessageAnimCompleted()
        {
        }

        public virtual void OnTimeValueUpdated()
        {
        }

        public virtual void OnShowFriendsMessage(FriendInviteMessageType friendInviteMessageType, int friendRequests, string friendName)
        {
        }

        public virtual void OnFriendRequestsUpdated(bool gotFriendRequests)
        {
        }

        public virtual void OnActiveSocialMenuContentChanged(SocialMenuContent socialMenuContent)
        {
        }

        public virtual void OnShopTabChanged(ShopMenu.ShopTab shopTab)
        {
        }

        public virtual void OnSlotsPayTableShow()
        {
        }

        public virtual void OnSlotsPayTableHide()
        {
        }

    }
}
