/*
 * Shows one special offer as a card: title texts, value multiplier, price, countdown, reward icons
 * and an optional downloaded image. SetOfferData fills the card, and UseAsMenu switches it between
 * a full-size menu layout and a smaller embedded one. While the card is enabled it listens for
 * clock ticks, the offer menu's buy action and completed shop purchases. A matching purchase
 * raises OnPurchaseCompleted at once, plays reward particles, and raises
 * OnParticlesReachDestination after a short delay.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OfferPanel : MonoBehaviour
{
    [Header("Titles"), SerializeField]
    private Text _titleText;
    [SerializeField]
    private Text _subTitleText;

    [Header("Images"), SerializeField]
    private Image _backgroundImage;
    [SerializeField]
    private Image _backgroundGradientImage;
    [SerializeField]
    private Image _remoteImage;
    [SerializeField]
    private Image _3dChipsImage;
    [SerializeField]
    private Image _3dTicketsImage;
    /// <summary>
    /// Shows a spinner graphic for the offer's productId; it is shown only when the offer has no
    /// chips, no tickets and no image URL.
    /// </summary>
    [SerializeField]
    private SpinnersOfferHandler _spinnersOfferHandler;
    [SerializeField]
    private GameObject _spinImages;
    /// <summary>
    /// Scaled and moved together with the spinner images whenever the layout mode changes.
    /// </summary>
    [SerializeField]
    private List<Image> _overlayListImages = new List<Image>();

    [Header("Info"), SerializeField]
    private Text _timerText;
    [SerializeField]
    private Text _discountProcentageText;
    [SerializeField]
    private Text _priceText;

    [Header("Rewards"), SerializeField]
    private OfferReward _chipReward;
    [SerializeField]
    private OfferReward _ticketReward;
    [SerializeField]
    private OfferReward _spinReward;

    /// <summary>
    /// Unused by the code shown; the card's own Button component is what SetButtonInteractable
    /// toggles.
    /// </summary>
    [Header("Button"), SerializeField, Space()]
    private Button[] _purchaseButtons;

    [Header("Particles"), SerializeField, Space()]
    private MoveParticlesComp[] _rewardParticles;
    [SerializeField]
    private GameObject[] _rewardHolders;
    [SerializeField]
    private GameObject _bottomLine;

    public OfferData OfferData { get { return this._offerData; } }


    /// <summary>
    /// Static, so the last downloaded sprite is reused by every OfferPanel instance whose offer
    /// has the same imageUrl.
    /// </summary>
    private static Sprite _loadedRemoteImage;
    private static string _loadedRemoteImageUrl;

    /// <summary>
    /// Static, so every subscriber hears it no matter which card completed the purchase.
    /// </summary>
    public static Action OnParticlesReachDestination;
    public static Action OnPurchaseCompleted;

    private OfferData _offerData;
    /// <summary>
    /// False until UseAsMenu is called, which selects the smaller embedded layout.
    /// </summary>
    private bool _useAsMenu = false;

    /// <summary>
    /// Re-subscribes each time the card is shown, which also restarts the countdown if SetTimer
    /// stopped it after the offer expired.
    /// </summary>
    private void OnEnable()
    {
        TimeManager.OnTimeValueUpdated += this.SetTimer;
        OfferMenu.BuyClickedAction += this.OnClickPurchase;
        ShopManager.OnShopProductBought += this.OnShopProductBought;

        SetButtonInteractable(true);

        // The price is refreshed on every enable, so a price that changes while the card is hidden
        // still shows correctly.
        if (this._offerData != null)
        {
            this._priceText.text = ShopManager.Instance.UpdatePrice(this._offerData.product).priceString;
        }
    }

    private void OnDisable()
    {
        TimeManager.OnTimeValueUpdated -= this.SetTimer;
        OfferMenu.BuyClickedAction -= this.OnClickPurchase;
        ShopManager.OnShopProductBought -= this.OnShopProductBought;

        base.StopCoroutine("OnPurchase");
        DOTween.Kill(this._timerText);
        DOTween.Kill(this._timerText.transform);
    }



    /// <summary>
    /// Must run before the card is used, since the timer, purchase and image code all read
    /// _offerData.
    /// </summary>
    public void SetOfferData(OfferData offer)
    {
        this._offerData = offer;

        // Runs first because it reads _offerData.imageUrl, which was just assigned.
        this.HandleRewardHolders(offer.product.chips, offer.product.tickets);

        this.SetTimer();

        this._titleText.text = this._offerData.title.ToUpper();
        this._subTitleText.text = this._offerData.subTitle.ToUpper();
        // Integer division truncates the multiplier: an increasePercentage of 150 gives 250 / 100
        // = 2, shown as "2x".
        int newVersion = (100 + this._offerData.increasePercentage) / 100;
        this._discountProcentageText.text = newVersion + "x " + LanguageManager.GetText("VALUE");
        // A colour with zero alpha is treated as unset and replaced with opaque white; the same
        // holds for the next two lines.
        this._titleText.color = this._offerData.titleTextColor.a == 0 ? new Color(1f, 1f, 1f, 1f) : this._offerData.titleTextColor;
        this._subTitleText.color = this._offerData.subtitleTextColor.a == 0 ? new Color(1f, 1f, 1f, 1f) : this._offerData.subtitleTextColor;
        this._discountProcentageText.color = this._offerData.freeTextColor.a == 0 ? new Color(1f, 1f, 1f, 1f) : this._offerData.freeTextColor;
        this._priceText.text = ShopManager.Instance.UpdatePrice(this._offerData.product).priceString;

        this._chipReward.Show(this._offerData.product.chips, ShopProductCurrencyType.CHIPS, string.Empty);
        this._ticketReward.Show(this._offerData.product.tickets, ShopProductCurrencyType.TICKET, string.Empty);
        this._spinReward.Show(this._offerData.productAmount, ShopProductCurrencyType.SPIN_TOKEN, this._offerData.productId);

        this._spinnersOfferHandler.ShowSpin(this._offerData.productId);

        this._backgroundGradientImage.color = this._offerData.backGradientColor;
        this._backgroundImage.color = this._offerData.backgroundColor;
    }

    public void SetButtonInteractable(bool state)
    {
        this.GetComponent<Button>().interactable = state;
    }

    public void UseAsMenu(bool useAsMenu)
    {
        this._useAsMenu = useAsMenu;
        this._subTitleText.gameObject.SetActive(useAsMenu);
        this._bottomLine.gameObject.SetActive(!useAsMenu);

        this.SetBackgroundImageSize();
    }

    /// <summary>
    /// Menu mode uses full scale and higher anchors, while embedded mode shrinks images to 0.95,
    /// 0.9 or 0.8 and moves them down. For example, spinner children sit at (-280, 200) in menu
    /// mode and (-280, 150) otherwise.
    /// </summary>
    private void SetBackgroundImageSize()
    {
        this._remoteImage.rectTransform.localScale = this._useAsMenu ? new Vector3(1f, 1f, 1f) : new Vector3(0.95f, 0.95f, 1f);
        this._3dChipsImage.rectTransform.localScale = this._useAsMenu ? new Vector3(1f, 1f, 1f) : new Vector3(0.95f, 0.95f, 1f);
        this._3dTicketsImage.rectTransform.localScale = this._useAsMenu ? new Vector3(1f, 1f, 1f) : new Vector3(0.95f, 0.95f, 1f);

        for(int i = 0; i < this._spinnersOfferHandler.transform.childCount; i++)
        {
            this._spinnersOfferHandler.transform.GetChild(i).localScale = this._useAsMenu ? new Vector3(1f, 1f, 1f) : new Vector3(0.9f, 0.9f, 1f);
            this._spinnersOfferHandler.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition = this._useAsMenu ? new Vector3(-280f, 200f) : new Vector3(-280f, 150f);
        }

        for (int i = 0; i < this._overlayListImages.Count; i++)
        {
            this._overlayListImages[i].rectTransform.localScale = this._useAsMenu ? new Vector3(1f, 1f, 1f) : new Vector3(0.9f, 0.9f, 1f);
            this._overlayListImages[i].rectTransform.GetComponent<RectTransform>().anchoredPosition = this._useAsMenu ? new Vector3(-25f, 65f) : new Vector3(-25f, 45f);
        }

        this._spinImages.GetComponent<RectTransform>().localScale = this._useAsMenu ? new Vector3(1f, 1f, 1f) : new Vector3(0.8f, 0.8f, 1f);
        this._spinImages.GetComponent<RectTransform>().anchoredPosition = this._useAsMenu ? new Vector3(0f, 0f) : new Vector3(70f, -85f);
    }



    /// <summary>
    /// All holders start hidden and only the needed ones are turned back on, so calling this again
    /// for a different offer leaves no stale icons. When a remote image exists, the 3D chip and
    /// ticket art stays hidden, but the reward holders still show.
    /// </summary>
    private void HandleRewardHolders(long chips, int tickets)
    {
        this._3dChipsImage.gameObject.SetActive(false);
        this._3dTicketsImage.gameObject.SetActive(false);
        this._spinnersOfferHandler.gameObject.SetActive(false);
        this._remoteImage.gameObject.SetActive(false);

        bool hasLackImageUrl = !string.IsNullOrEmpty(this._offerData.imageUrl);

        if (hasLackImageUrl)
        {
            this.ShowRemoteImage(this._offerData.imageUrl);
        }

        for (int i = 0; i < this._rewardHolders.Length; i++)
        {
            this._rewardHolders[i].SetActive(false);
        }

        if (chips > 0)
        {
            if (!hasLackImageUrl)
            {
                this._3dChipsImage.gameObject.SetActive(true);
            }

            this._rewardHolders[0].SetActive(true);
        }

        if (tickets > 0)
        {
            if (!hasLackImageUrl)
            {
                this._3dTicketsImage.gameObject.SetActive(true);
            }

            this._rewardHolders[1].SetActive(true);
        }

        if (chips == 0 && tickets == 0 && !hasLackImageUrl)
        {
            this._spinnersOfferHandler.gameObject.SetActive(true);
        }
    }

    private void ShowRemoteImage(string imageUrl)
    {
        // Only one sprite is cached, across all cards. A different URL triggers a new download
        // that replaces the cache, so alternating between two offers downloads each time.
        if(_loadedRemoteImage != null && _loadedRemoteImageUrl == imageUrl)
        {
            this._remoteImage.gameObject.SetActive(true);
            this._remoteImage.sprite = _loadedRemoteImage;
            this._remoteImage.SetNativeSize();
            this.SetBackgroundImageSize();
        }
        else
        {
            LoadFileFromURL.Instance.Load(imageUrl, delegate(WWW www)
            {
                // The sprite covers the whole downloaded texture, with its pivot at the
                // bottom-left corner.
                _loadedRemoteImage = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
                _loadedRemoteImageUrl = imageUrl;

                this._remoteImage.gameObject.SetActive(true);
                this._remoteImage.sprite = _loadedRemoteImage;
                this._remoteImage.SetNativeSize();
                // Only a fresh download fades in from transparent over 0.5 s; a cached sprite
                // appears at once.
                this._remoteImage.color = new Color(1f, 1f, 1f, 0f);
                this._remoteImage.DOFade(endValue: 1f, duration: 0.5f);
                // Reapplied so the image that just appeared gets the scale for the current layout
                // mode.
                this.SetBackgroundImageSize();
            });
        }
    }

    /// <summary>
    /// Called on every TimeManager tick while the card is enabled. It resets the text to full scale
    /// and red, then tweens it to 0.9 scale and fades it to white, giving a pulse on each tick.
    /// </summary>
    private void SetTimer()
    {
        if (this.gameObject.activeInHierarchy && this._offerData != null)
        {
            if (TimeManager.Instance.RealTime <= this._offerData.expireTime)
            {
                // This is the number of seconds left; for example, expireTime 1000 at RealTime 940
                // shows 60 seconds.
                int value = (int)this._offerData.expireTime - TimeManager.Instance.RealTime;

                this._timerText.text = UITools.FormatTimeSeconds(value);
                this._timerText.transform.localScale = Vector3.one;
                this._timerText.color = UITools.COLOR_RED;

                this._timerText.transform.DOScale(0.9f, 0.9f);

                this._timerText.DOColor(Color.white, 0.5f);
            }
            else
            {
                // Once the offer has expired, the card stops listening for ticks, so the last
                // value shown stays frozen until the next OnEnable.
                TimeManager.OnTimeValueUpdated -= this.SetTimer;
            }
        }
    }

    /// <summary>
    /// Every enabled card receives every purchase, so each card checks id, chips and tickets and
    /// reacts only to its own product.
    /// </summary>
    private void OnShopProductBought(ShopProduct shopProduct)
    {
        // product is the right one
        if (shopProduct.id == this._offerData.product.id &&
            shopProduct.chips == this._offerData.product.chips &&
            shopProduct.tickets == this._offerData.product.tickets)
        {
            this.StartCoroutine(OnPurchase(shopProduct));

            if (OnPurchaseCompleted != null)
            {
                OnPurchaseCompleted();
            }
        }
    }

    /// <summary>
    /// Called directly or through OfferMenu.BuyClickedAction; the result comes back through
    /// ShopManager.OnShopProductBought.
    /// </summary>
    public void OnClickPurchase()
    {
        ShopManager.Instance.PurchaseProduct(this._offerData.product);
    }

    private IEnumerator OnPurchase(ShopProduct product)
    {
        // Waits for the end of the current frame before starting the particle effects.
        yield return new WaitForEndOfFrame();

        if (product.chips > 0)
        {
            this._rewardParticles[0].MoveParticles(ParticleTarget.Chips, (long)product.chips);
        }

        if (product.tickets > 0)
        {
            this._rewardParticles[1].MoveParticles(ParticleTarget.Tickets, (long)product.tickets);
        }

        // Spin-token products wait only 0.25 s before reporting arrival, while any other product,
        // or one with a null productId, waits 2.5 s.
        if (product.productId == null)
        {
            yield return new WaitForSeconds(2.5f);
        }
        else if (product.productId.Contains("SpinToken"))
        {
            yield return new WaitForSeconds(0.25f);
        }
        else
        {
            yield return new WaitForSeconds(2.5f);
        }

        if (OnParticlesReachDestination != null)
        {
            OnParticlesReachDestination();
        }
    }
}
