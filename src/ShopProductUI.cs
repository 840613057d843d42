/*
 * Presents one shop product as a card and starts its purchase. UpdateInfo stores the product and
 * copies its amount, price, icon or ticket stack and badges into the UI. OnClick hands the stored
 * product to ShopManager. Static events subscribed in Awake and released in OnDestroy play a
 * particle burst on the matching card after a purchase and refresh the discount countdown on each
 * time tick.
 */
using IxdeTo.PokerWorld;
using IxdeTo.PokerWorld.Items;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ShopProductUI : MonoBehaviour
{
	#region Fields

	public Image currencyIcon;
	public Text currencyAmountText;
	public GameObject panelDiscount;
	public GameObject panelMostPopular;
	public GameObject panelBestValue;
	public Text priceText;
	public Text percentageFreeText;
	public Text discountAmountText;

	[SerializeField] private Text discountPercentage;
	[SerializeField] private Text discountTimer;

	public ShopProduct shopProduct;

	public MoveParticlesComp	rewardParticles;

	public ChipRewardImages		chipReward;
	public ShopTickets			shopTickets;

	#endregion

	#region Unity Methods

	/// <summary>
	/// Subscribing in Awake keeps the handlers attached while the card is inactive, which is why
	/// OnShopProductBought checks activeSelf.
	/// </summary>
	private void Awake()
    {
	    ShopManager.OnShopProductBought += OnShopProductBought;
	    TimeManager.OnTimeValueUpdated += OnTimeValueUpdated;
    }

    private void OnTimeValueUpdated()
    {
	    if (ScheduledDiscountManager.Instance != null)
	    {
		    // A timer of zero or less shows as zero seconds instead of a negative value.
		    if (ScheduledDiscountManager.Instance.GetDiscountActiveTimer > 0)
			    discountTimer.text = UITools.FormatTimeSeconds(ScheduledDiscountManager.Instance.GetDiscountActiveTimer);
		    else
		    {
			    discountTimer.text = UITools.FormatTimeSeconds(0);
		    }
	    }
    }
	private void OnDestroy()
	{
		ShopManager.OnShopProductBought -= OnShopProductBought;
		TimeManager.OnTimeValueUpdated -= OnTimeValueUpdated;
	}

	#endregion

	#region Private

	private void OnShopProductBought(ShopProduct shopProduct)
	{
		// The event reaches every subscribed card, so comparing ids limits the particles to the
		// card that was bought.
		if (!gameObject.activeSelf || shopProduct.id != this.shopProduct.id)
			return;
		
        // Any currency type other than CHIPS sends the ticket amount to the tickets target.
        if (shopProduct.currencyType == ShopProductCurrencyType.CHIPS)
        {
            rewardParticles.MoveParticles(ParticleTarget.Chips, shopProduct.chips, .5f);
        }
        else
        {
            rewardParticles.MoveParticles(ParticleTarget.Tickets, shopProduct.tickets, .5f);
        }
	}

	#endregion

	#region Public

	public void UpdateInfo(ShopProduct product, Sprite currencySprite, bool basePackage)
	{
		shopProduct = product;

		if (product.currencyType == ShopProductCurrencyType.CHIPS)
		{
			currencyIcon.sprite = currencySprite;
			currencyIcon.SetNativeSize();
		}
		else
		{
			shopTickets.SetTickets(product.tickets, ShopTicketAlignment.Left);
		}

		if (product.currencyType == ShopProductCurrencyType.CHIPS)
		{
			currencyAmountText.text = UITools.StringFormatCurrencyWithoutSymbol(product.chips);
		}
		else
		{
			currencyAmountText.text = UITools.StringFormatCurrencyWithoutSymbol(product.tickets);
		}

		priceText.text = product.priceString;

		// A positive discountAmount shows the discount badge and hides the free text. A non-base
		// package shows the localized free text, e.g. "20% FREE" for percentageFree 20. A base
		// package shows the localized basic-package label.
		if (product.discountAmount > 0)
		{
			percentageFreeText.gameObject.SetActive(false);
			discountAmountText.transform.parent.gameObject.SetActive(true);

			discountAmountText.text = UITools.ShortFormatNumber(product.discountAmount);
		}
		else if (!basePackage)
		{
			percentageFreeText.gameObject.SetActive(true);
			percentageFreeText.text = product.percentageFree + "% " + LanguageManager.GetText("FREE");
            
			discountAmountText.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			percentageFreeText.gameObject.SetActive(true);
			percentageFreeText.text = LanguageManager.GetText("BASIC_PACKAGE");
			
			discountAmountText.transform.parent.gameObject.SetActive(false);
		}

		// All panels are cleared first so a reused card keeps no old badge. A discount wins over
		// any tag, and a tag outside the three listed leaves every panel hidden.
		panelDiscount.gameObject.SetActive(false);
		panelMostPopular.gameObject.SetActive(false);
		panelBestValue.gameObject.SetActive(false);

		if (product.discountAmount > 0)
		{
			panelDiscount.gameObject.SetActive(true);
			discountPercentage.text = ScheduledDiscountManager.Instance.GetDiscountPercentage.ToString() + "%";
		}
		else
		{
			panelDiscount.gameObject.SetActive(false);

			switch (product.tag)
			{
				case ShopProductTag.BEST_VALUE:
					panelBestValue.gameObject.SetActive(true);
					break;
				
				case ShopProductTag.MOST_POPULAR:
					panelMostPopular.gameObject.SetActive(true);
					break;
				
				case ShopProductTag.DISCOUNT:
					panelDiscount.gameObject.SetActive(true);
					break;
			}
		}
	}

	#endregion

	public void OnClick()
	{
		ShopManager.Instance.PurchaseProduct(shopProduct);
	}
}
