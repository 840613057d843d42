/*
 * Drives the paid-spin shop screen. Each time it is shown, it replays an entrance animation and
 * fills the three spin buttons with store prices. For spin tokens the player already holds, it
 * swaps the button's price for a free-spin count. Static OfferManager and ShopManager events,
 * subscribed in Awake and released in OnDestroy, show or hide a special-deal button when an offer
 * or purchase concerns one of the three token ids. The isAnimating flag stays set while Animate
 * runs and makes every click handler return early; OnDisable kills tweens, hides particles and
 * clears the flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SpinShopMenu : BaseMenu
{
    /// <summary>
    /// These are two side decorations. Animate and KillTweens read indices 0 and 1, so the array
    /// needs at least two entries.
    /// </summary>
    [SerializeField]
    private RectTransform[] m_chipsOnSide;

    [SerializeField]
    private GameObject title;

    [SerializeField]
    private GameObject superSpin;

    [SerializeField]
    private GameObject megaSpin;

    [SerializeField]
    private GameObject ultraSpin;

    [SerializeField]
    private Text buttonSpinPack01Text;

    [SerializeField]
    private Text buttonSpinPack05Text;

    [SerializeField]
    private Text buttonSpinPack08Text;

    [SerializeField]
    private ParticleSystem megaSpinParticles;

    [SerializeField]
    private ParticleSystem ultraSpinParticles;

    [SerializeField]
    private ParticleSystem superSpinButtonParticles;

    [SerializeField]
    private ParticleSystem megaSpinButtonParticles;

    [SerializeField]
    private ParticleSystem ultraSpinButtonParticles;

    [SerializeField]
    private Button specialDealButton;

    /// <summary>
    /// These are the spin token item ids. The delegate handlers also compare offer and product ids
    /// against them.
    /// </summary>
    private const string superSpinTokenString = "superSpinToken";
    private const string megaSpinTokenString = "megaSpinToken";
    private const string ultraSpinTokenString = "ultraSpinToken";

    /// <summary>
    /// Set at the start of Animate and cleared at its end, and checked by every OnClick handler.
    /// </summary>
    private bool isAnimating = false;

    /// <summary>
    /// Overrides the parent class's Show method
    /// </summary>
    public override void Show(params object[] args)
    {
        // The active check comes after base.Show because StartCoroutine cannot run on an inactive
        // GameObject.
        base.Show(args);

        if (gameObject.activeSelf)
            StartCoroutine(Animate(GameManager.Instance.Is4by3()));

        // StartCoroutine returns once Animate reaches its first wait. The labels get prices now,
        // and Animate may replace them later with free-spin counts.
        ShowButtonTexts();
    }

    /// <summary>
    /// Spin shop menu hide
    /// </summary>
    public override void Hide()
    {
        base.Hide();
    }

    public void OnClickSuperSpin()
    {
        // Clicks during the entrance animation are dropped, not queued.
        if (isAnimating)
            return;

        // The super button maps to PaidSpinner1, mega to PaidSpinner10 and ultra to PaidSpinner30.
        SpinnerManager.Instance.PaidSpinnerClicked(SpinnerType.PaidSpinner1);
    }

    public void OnClickMegaSpin()
    {
        if (isAnimating)
            return;

        SpinnerManager.Instance.PaidSpinnerClicked(SpinnerType.PaidSpinner10);
    }

    public void OnClickUltraSpin()
    {
        if (isAnimating)
            return;

        SpinnerManager.Instance.PaidSpinnerClicked(SpinnerType.PaidSpinner30);
    }

    public void OnClickDeal()
    {
        if (isAnimating)
            return;

        // Opens ShopMenu on its CHIPS tab and passes a string along as a further argument.
        MenuManager.Instance.Show<ShopMenu>(ShopMenu.ShopTab.CHIPS, "dealSpinShopMenu");
    }

    private void Awake()
    {
        // Subscribing in Awake rather than OnEnable means the deal button keeps tracking offers
        // and purchases while the menu is hidden. The matching removal in OnDestroy stops the
        // static events from holding a destroyed menu.
        OfferManager.OnOfferActivated += OnOfferActivated;
        OfferManager.OnFoundActivatedOffers += OnFoundActivatedOffer;

        ShopManager.OnShopProductBought += OnShopProductBought;
    }

    private void OnDestroy()
    {
        OfferManager.OnOfferActivated -= OnOfferActivated;
        OfferManager.OnFoundActivatedOffers -= OnFoundActivatedOffer;

        ShopManager.OnShopProductBought -= OnShopProductBought;
    }

    private void OnDisable()
    {
        StopCoroutine(Animate(GameManager.Instance.Is4by3()));
        KillTweens();

        // The background particles are switched on only at the end of Animate, so turning them off
        // here makes them start hidden on the next show.
        megaSpinParticles.gameObject.SetActive(false);
        ultraSpinParticles.gameObject.SetActive(false);
        // The flag is cleared here in case Animate is cut off before its last line; otherwise
        // every click handler would keep returning early.
        isAnimating = false;

        superSpinButtonParticles.Stop();
        superSpinButtonParticles.gameObject.SetActive(false);
        megaSpinButtonParticles.Stop();
        megaSpinButtonParticles.gameObject.SetActive(false);
        ultraSpinButtonParticles.Stop();
        ultraSpinButtonParticles.gameObject.SetActive(false);
    }

    private void KillTweens()
    {
        // DOKill stops tweens on each target wherever they stand. This is acceptable because the
        // next Animate resets scales and positions before tweening.
        title.transform.DOKill();
        superSpin.transform.DOKill();
        megaSpin.transform.DOKill();
        ultraSpin.transform.DOKill();
        m_chipsOnSide[0].DOKill();
        m_chipsOnSide[1].DOKill();
        specialDealButton.DOKill();

        // The labels use DOComplete instead, which jumps tweens targeting that Text to their end
        // state and fires their callbacks.
        buttonSpinPack01Text.DOComplete();
        buttonSpinPack05Text.DOComplete();
        buttonSpinPack08Text.DOComplete();
    }

    private void ShowButtonTexts()
    {
        // Each price is looked up twice. A null priceString falls back to a fixed label, but any
        // non-null string, including an empty one, is shown as given.
        if (null != ShopManager.Instance.GetPriceInfo(ShopProductId.SPINPACK_01).priceString)
            buttonSpinPack01Text.text = ShopManager.Instance.GetPriceInfo(ShopProductId.SPINPACK_01).priceString;
        else
            buttonSpinPack01Text.text = "$ 0.99";

        if (null != ShopManager.Instance.GetPriceInfo(ShopProductId.SPINPACK_05).priceString)
            buttonSpinPack05Text.text = ShopManager.Instance.GetPriceInfo(ShopProductId.SPINPACK_05).priceString;
        else
            buttonSpinPack05Text.text = "$ 9.99";

        if (null != ShopManager.Instance.GetPriceInfo(ShopProductId.SPINPACK_08).priceString)
            buttonSpinPack08Text.text = ShopManager.Instance.GetPriceInfo(ShopProductId.SPINPACK_08).priceString;
        else
            buttonSpinPack08Text.text = "$ 29.99";
    }

    #region Delegate Region

    private void OnOfferActivated(OfferData offerData)
    {
        // Only offers for the three spin tokens reveal the deal button, and other product ids are
        // ignored.
        switch (offerData.productId)
        {
            case superSpinTokenString:
            case megaSpinTokenString:
            case ultraSpinTokenString:
                specialDealButton.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    private void OnFoundActivatedOffer(OfferData offerData)
    {
        // Applies the same check as OnOfferActivated, for offers that are found already active.
        switch (offerData.productId)
        {
            case superSpinTokenString:
            case megaSpinTokenString:
            case ultraSpinTokenString:
                specialDealButton.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    private void OnShopProductBought(ShopProduct shopProduct)
    {
        // Buying any of the three token products hides the deal button again.
        switch (shopProduct.productId)
        {
            case superSpinTokenString:
            case megaSpinTokenString:
            case ultraSpinTokenString:
                specialDealButton.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    #endregion

    #region Animate Region

    /// <summary>
    /// With no tokens held and no deal button, the waits in scaled game time total 0.1 + 0.25 × 3 +
    /// 0.1 + 0.25 + 0.25 = 1.45 s before the flag clears. The deal button adds 0.1 s and each held
    /// token adds 0.75 s, so with all of them the total is 3.8 s.
    /// </summary>
    IEnumerator Animate(bool smallerScreen)
    {
        isAnimating = true;
        // Sets the starting state: everything scaled to zero, with the chip pieces at anchored x
        // ±1700, y -1100.
        title.transform.localScale = Vector3.zero;
        superSpin.transform.localScale = Vector3.zero;
        megaSpin.transform.localScale = Vector3.zero;
        ultraSpin.transform.localScale = Vector3.zero;
        m_chipsOnSide[0].anchoredPosition = new Vector2(-1700, -1100f);
        m_chipsOnSide[1].anchoredPosition = new Vector2(1700, -1100f);
        specialDealButton.transform.localScale = Vector3.zero;

        yield return new WaitForSeconds(0.1f);

        // On 4:3 screens the chips stop further out at x ±1500 and the spin buttons grow only to
        // 0.9. Otherwise the chips stop at -1102.5 and 1065 and the buttons reach full size.
        if (smallerScreen)
        {
            m_chipsOnSide[0].DOAnchorPos(new Vector2(-1500, -545f), 1f, false).SetEase(Ease.OutExpo);
            m_chipsOnSide[1].DOAnchorPos(new Vector2(1500, -545f), 1f, false).SetEase(Ease.OutExpo);

            yield return new WaitForSeconds(0.25f);

            superSpin.transform.DOScale(0.9f, 0.5f).SetEase(Ease.OutBack);

            yield return new WaitForSeconds(0.25f);

            megaSpin.transform.DOScale(0.9f, 0.5f).SetEase(Ease.OutBack);

            yield return new WaitForSeconds(0.25f);

            ultraSpin.transform.DOScale(0.9f, 0.5f).SetEase(Ease.OutBack);
        }
        else
        {
            m_chipsOnSide[0].DOAnchorPos(new Vector2(-1102.5f, -545f), 1f, false).SetEase(Ease.OutExpo);
            m_chipsOnSide[1].DOAnchorPos(new Vector2(1065f, -545f), 1f, false).SetEase(Ease.OutExpo);

            yield return new WaitForSeconds(0.25f);

            superSpin.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);

            yield return new WaitForSeconds(0.25f);

            megaSpin.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);

            yield return new WaitForSeconds(0.25f);

            ultraSpin.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        }

        yield return new WaitForSeconds(0.1f);

        title.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);

        // The deal button animates only if an offer handler has already activated it. If it is
        // activated after this point, it keeps the zero scale set at the start.
        if (specialDealButton.gameObject.activeSelf)
        {
            yield return new WaitForSeconds(0.1f);
            specialDealButton.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        }

        // A token counts only when its item exists and its amount is above zero.
        InventoryItem item = Inventory.Instance.GetItem(superSpinTokenString);

        if(null != item && 0 < item.amount)
        {
            superSpinButtonParticles.gameObject.SetActive(true);
            superSpinButtonParticles.Play();
            yield return new WaitForSeconds(0.75f);
            // The text swap happens in OnComplete, once the label has shrunk to zero. The tween
            // runs on its own while the coroutine moves on.
            buttonSpinPack01Text.transform.DOScale(0, 0.3f).OnComplete(() =>
            {
                buttonSpinPack01Text.text = GetFreeSpinAmountText(superSpinTokenString);
                buttonSpinPack01Text.transform.DOScale(1f, 0.4f).SetEase(Ease.OutBack);
            });

            // The particles stop right after the shrink starts, before the text swap.
            superSpinButtonParticles.Stop();
            superSpinButtonParticles.gameObject.SetActive(false);
        }

        item = Inventory.Instance.GetItem(megaSpinTokenString);

        if (null != item && 0 < item.amount)
        {
            megaSpinButtonParticles.gameObject.SetActive(true);
            megaSpinButtonParticles.Play();
            yield return new WaitForSeconds(0.75f);
            buttonSpinPack05Text.transform.DOScale(0, 0.3f).OnComplete(() =>
            {
                buttonSpinPack05Text.text = GetFreeSpinAmountText(megaSpinTokenString);
                buttonSpinPack05Text.transform.DOScale(1f, 0.4f).SetEase(Ease.OutBack);
            });

            megaSpinButtonParticles.Stop();
            megaSpinButtonParticles.gameObject.SetActive(false);
        }

        item = Inventory.Instance.GetItem(ultraSpinTokenString);

        if (null != item && 0 < item.amount)
        {
            ultraSpinButtonParticles.gameObject.SetActive(true);
            ultraSpinButtonParticles.Play();
            yield return new WaitForSeconds(0.75f);
            buttonSpinPack08Text.transform.DOScale(0, 0.3f).OnComplete(() =>
            {
                buttonSpinPack08Text.text = GetFreeSpinAmountText(ultraSpinTokenString);
                buttonSpinPack08Text.transform.DOScale(1f, 0.4f).SetEase(Ease.OutBack);
            });

            ultraSpinButtonParticles.Stop();
            ultraSpinButtonParticles.gameObject.SetActive(false);
        }

        yield return new WaitForSeconds(0.25f);
        // The background particles switch on last, 0.25 s apart.
        megaSpinParticles.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.25f);
        ultraSpinParticles.gameObject.SetActive(true);

        // The buttons respond to clicks again from this point.
        isAnimating = false;
    }

    #endregion

    private string GetFreeSpinAmountText(string spinTokenId)
    {
        // This empty string is returned as is when no item matches spinTokenId.
        string freeSpinString = "";

        // Scans the inventory list in order and takes the first item with that id.
        for (int i = 0; i < Inventory.Instance.InventoryData.items.Count; i++)
        {
            if (Inventory.Instance.InventoryData.items[i].id == spinTokenId)
            {
                // For example, an amount of 3 yields "3x " followed by the localized text for the
                // FREE key.
                freeSpinString = Inventory.Instance.InventoryData.items[i].amount + "x " + LanguageManager.GetText("FREE");
                break;
            }
        }

        return freeSpinString;
    }
}
