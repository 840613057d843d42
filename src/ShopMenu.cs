/*
 * Drives a two-tab shop screen that lists chip and ticket packs together with limited offer
 * panels. Show fills each holder's child slots from ShopManager's product lists, inserts offer
 * panels at positions matched by price, then picks the active tab and the entry animation from its
 * arguments. Tab clicks swap the visible holder and reset scrolling, using the pressed flags so a
 * tab's entry scaling is not redone. A bought offer is disabled and shrinks away. OnDisable
 * unsubscribes, resets state, kills tweens and destroys all offer panels, so each Show builds them
 * again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class ShopMenu : BaseMenu
{
	public enum ShopTab
	{
		CHIPS,
		TICKETS,
	}

	/// <summary>
	/// Raised from Show when arguments are given, and from the tab handlers only when the tab
	/// really changes.
	/// </summary>
	public static System.Action<ShopTab> OnShopTabChanged;
	
	public List<Sprite> chipsPackImages;
	public List<Sprite> ticketsPackImages;
	public ScrollRectEx chipsScrollRect;
	public ScrollRectEx ticketsScrollRect;
	public RectTransform chipsRectTransform;
	public RectTransform ticketsRectTransform;
	
	public Transform holderChipsProducts;
	public Transform holderTicketsProducts;

	public Text tabTicketsText;
	public Text tabChipsText;
	public Image tabLineChips;
	public Image tabLineTickets;

	public Color tabActiveColor;
	public Color tabInactiveColor;

	[Header("Offer Panel")]
	[Space]
	public OfferPanel offerPanel;
	/// <summary>
	/// Filled by Show and emptied by DestroyAllOfferPanels, so it holds only the panels of the
	/// current showing.
	/// </summary>
	private List<OfferPanel> _offerPanels = new List<OfferPanel>();

	public Text removeAdsText;
	public Text loadingFailedText;

	/// <summary>
	/// These flags mark that a tab's holder already got its entry scaling; switching tabs sets the
	/// other tab's flag back to false.
	/// </summary>
	bool chipsPressed = false;
	bool ticketsPressed = false;

	ShopTab activeTab;

	public ParticleSystem spinButtonParticles;

	void OnEnable()
	{
		ShopManager.OnShopProductBought += OnShopProductBought;
	}

	/// <summary>
	/// Only the first offer whose product matches on id, tickets and chips is handled; the null
	/// checks cover panels that Unity has already destroyed.
	/// </summary>
	void OnShopProductBought(ShopProduct shopProduct)
	{
		if (_offerPanels == null)
			return;

		for (int i = 0; i < _offerPanels.Count; i++)
		{
			if (_offerPanels[i] != null && _offerPanels[i].OfferData != null && _offerPanels[i].OfferData.product != null)
			{
				var shopProductToCompare = _offerPanels[i].OfferData.product;

				if (shopProductToCompare != null &&
				    shopProduct.id == shopProductToCompare.id &&
				    shopProduct.tickets == shopProductToCompare.tickets &&
				    shopProduct.chips == shopProductToCompare.chips)
				{
					var button = _offerPanels[i].GetComponent<Button>();
					if (button != null)
						button.interactable = false;
					if (_offerPanels[i].gameObject != null)
					{
						// With 2.5 seconds the panel stays idle for 2 seconds, then shrinks over
						// the last 0.5 seconds.
						StartCoroutine(DestroyWithDelay(_offerPanels[i].gameObject, 2.5f));
					}
					break;
				}
			}
		}
	}

	IEnumerator DestroyWithDelay(GameObject obj, float delay)
	{
		// Waiting delay minus 0.5 makes the 0.5 second shrink end at the full delay. The tween's
		// "Animation" id means KillTweens also stops this shrink.
		yield return new WaitForSeconds(delay - 0.5f);
		if (obj != null)
		{
			obj.transform.DOScale(0, 0.5f).SetEase(Ease.InBack).SetId("Animation").OnComplete(() =>
				{
					if (obj != null)
						Destroy(obj);
				});
		}
	}

	/// <summary>
	/// Expected arguments are the tab at index 0, the origin string at index 1 and an optional
	/// animate flag at index 2; animateMenu defaults to true.
	/// </summary>
	public override void Show(params object[] args)
	{
		animateMenu = true;

		if (args.Length > 2)
		{
			animateMenu = (bool) args[2];
		}

		base.Show(args);

		// The remove-ads banner appears only while ads are active and at least one interstitial
		// has been shown.
		if (Singleton<AdManager>.Instance.AreAdsActivated && Singleton<AdManager>.Instance.InterstitialShownCount > 0)
		{
			ShowRemoveAdsMessage(true);
		}
		else
		{
			ShowRemoveAdsMessage(false);
		}
		
		List<ShopProduct> _productList = ShopManager.Instance.GetProductList(6, ShopProductCurrencyType.CHIPS);
		if (_productList != null)
		{
			// Slots are filled from the end of the list backwards. With 4 products and 6 children,
			// children 0 to 3 get indexes 3, 2, 1 and 0, and children 4 and 5 are hidden because
			// the index is negative.
			int productIndex = _productList.Count - 1;
			bool isFirstItemInArray = true;
			for (int i = 0; i < holderChipsProducts.childCount; i++)
			{
				Transform child = holderChipsProducts.GetChild(i);
				// A child without ShopProductUI is hidden but still uses up an index, so the
				// product at that index is not shown.
				ShopProductUI shopProductUI = child.GetComponent("ShopProductUI") as ShopProductUI;
				if (shopProductUI != null && productIndex >= 0)
				{
					child.gameObject.SetActive(true);

					// The first slot's product gets BEST_VALUE if it has no tag, and any other
					// product loses a BEST_VALUE tag. The last argument is true only for list
					// index 0. chipsPackImages is indexed by product index, so it needs an image
					// for each shown product.
					if (isFirstItemInArray)
					{
						if (_productList[productIndex].tag == ShopProductTag.NONE)
						_productList[productIndex].tag = ShopProductTag.BEST_VALUE;
					}
					else
					{
						if (_productList[productIndex].tag == ShopProductTag.BEST_VALUE)
							_productList[productIndex].tag = ShopProductTag.NONE;
					}
					
					child.GetComponent<ShopProductUI>().UpdateInfo(_productList[productIndex],
						chipsPackImages[productIndex], productIndex == 0);
				}
				else
				{
					child.gameObject.SetActive(false);
				}

				productIndex--;
				isFirstItemInArray = false;
			}

			// Only a successful fetch touches loadingFailedText; on a null list the holder's
			// children are just hidden.
			loadingFailedText.gameObject.SetActive(false);
		}
		else
		{
			HideProducts(holderChipsProducts);
		}

		List<ShopProduct> _productTicketsList = ShopManager.Instance.GetProductList(6, ShopProductCurrencyType.TICKET);
		if (_productTicketsList != null)
		{
			int productIndex = _productTicketsList.Count - 1;
			bool isFirstItemInArray = true;
			for (int i = 0; i < holderTicketsProducts.childCount; i++)
			{
				Transform child = holderTicketsProducts.GetChild(i);
				ShopProductUI shopProductUI = child.GetComponent("ShopProductUI") as ShopProductUI;
				if (shopProductUI != null && productIndex >= 0)
				{
					child.gameObject.SetActive(true);

					if (isFirstItemInArray)
					{
						if (_productTicketsList[productIndex].tag == ShopProductTag.NONE)
							_productTicketsList[productIndex].tag = ShopProductTag.BEST_VALUE;
					}
					else
					{
						if (_productTicketsList[productIndex].tag == ShopProductTag.BEST_VALUE)
							_productTicketsList[productIndex].tag = ShopProductTag.NONE;
					}
					
					child.GetComponent<ShopProductUI>().UpdateInfo(_productTicketsList[productIndex],
						ticketsPackImages[productIndex], productIndex == 0);
				}
				else
				{
					child.gameObject.SetActive(false);
				}

				productIndex--;
				isFirstItemInArray = false;
			}

			loadingFailedText.gameObject.SetActive(false);
		}
		else
		{
			HideProducts(holderTicketsProducts);
		}

		// Each panel is created under this menu and then moved by currency. SPIN_TOKEN and CHIPS
		// offers go into the chips holder, TICKET offers go into the tickets holder, and any other
		// currency stays under the menu.
		if (OfferManager.Instance.Data != null && OfferManager.Instance.Data.activeOffers.Count > 0)
		{
			for (int i = 0; i < OfferManager.Instance.Data.activeOffers.Count; i++)
			{
				GameObject _newPanel = Instantiate(offerPanel.gameObject, transform, false);
				if (OfferManager.Instance.Data.activeOffers[i].product.currencyType == ShopProductCurrencyType.SPIN_TOKEN)
				{
					_newPanel.transform.SetParent(holderChipsProducts, false);
					_newPanel.transform.SetSiblingIndex(GetOfferIndexPlacement(_productList, i));
				}
				else if (OfferManager.Instance.Data.activeOffers[i].product.currencyType == ShopProductCurrencyType.CHIPS)
				{
					_newPanel.transform.SetParent(holderChipsProducts, false);
					_newPanel.transform.SetSiblingIndex(GetOfferIndexPlacement(_productList, i));
				}
				else if (OfferManager.Instance.Data.activeOffers[i].product.currencyType == ShopProductCurrencyType.TICKET)
				{
					_newPanel.transform.SetParent(holderTicketsProducts, false);
					_newPanel.transform.SetSiblingIndex(GetOfferIndexPlacement(_productTicketsList, i));
				}

				OfferPanel panel = _newPanel.GetComponent<OfferPanel>();
				panel.SetOfferData(OfferManager.Instance.Data.activeOffers[i]);
				panel.UseAsMenu(false);
				_offerPanels.Add(panel);
			}
		}

		if (args.Length > 0)
		{
			activeTab = (ShopTab)args[0];


			if (OnShopTabChanged != null)
			{
				OnShopTabChanged(activeTab);
			}

			string _shownOrigin = (string)args[1];
			GameEvents.ShownShop(_shownOrigin);
			
			// The origin picks the entry effect. Chip HUD or spin deal origins pop in the chips
			// holder one item at a time, the ticket HUD does the same for tickets, and an empty
			// origin snaps both holders to full scale. Other origins leave scales unchanged.
			if (_shownOrigin == "hudChip" || _shownOrigin == "dealSpinShopMenu")
			{
				{
					StartCoroutine(Animate(holderChipsProducts));
					chipsPressed = true;
				}
			}
			else if(_shownOrigin == "hudTicket")
			{
				{
					StartCoroutine(Animate(holderTicketsProducts));
					ticketsPressed = true;
				}
			}
			else if (_shownOrigin == "")
			{
				QuickAnimate(holderChipsProducts, holderTicketsProducts);
			}
		}
		spinButtonParticles.gameObject.SetActive(true);

		// With no arguments activeTab keeps its last value, and UpdateSections applies it.
		UpdateSections();
	}

	/// <summary>
	/// The banner shifts both lists down by 100 units, from -153 to -253.
	/// </summary>
	void ShowRemoveAdsMessage(bool show)
	{
		removeAdsText.gameObject.SetActive(show);
		if (show)
		{
			chipsRectTransform.anchoredPosition = new Vector2( chipsRectTransform.anchoredPosition.x, -253f);
			ticketsRectTransform.anchoredPosition = new Vector2( ticketsRectTransform.anchoredPosition.x, -253f);
		}
		else
		{
			chipsRectTransform.anchoredPosition = new Vector2( chipsRectTransform.anchoredPosition.x, -153f);
			ticketsRectTransform.anchoredPosition = new Vector2( ticketsRectTransform.anchoredPosition.x, -153f);
		}
	}


	int GetOfferIndexPlacement(List<ShopProduct> _productList, int activeOfferIndex)
	{
		// Reversing the copy matches the display order built in Show, where child 0 holds the last
		// product. For prices [1, 5, 10] the reversed list is [10, 5, 1], so a 5-priced offer gets
		// index 1. The first equal price wins, and no match returns 0, the top slot.
		List<ShopProduct> shopProducts = new List<ShopProduct>(_productList);
		shopProducts.Reverse();
		for (int i = 0; i < shopProducts.Count; i++)
		{
			if (shopProducts[i].price == OfferManager.Instance.Data.activeOffers[activeOfferIndex].product.price)
			{
				return i;
			}
		}

		return 0;
	}

	void OnDisable()
	{
		ShopManager.OnShopProductBought -= OnShopProductBought;
		// Scroll positions and pressed flags are reset so the next Show starts at the top with
		// fresh animation state.
		spinButtonParticles.gameObject.SetActive(false);
		chipsScrollRect.verticalNormalizedPosition = 1;
		ticketsScrollRect.verticalNormalizedPosition = 1;
		chipsPressed = false;
		ticketsPressed = false;
		StopCoroutine("Animate");
		StopCoroutine("DestroyWithDelay");
		KillTweens();
		DestroyAllOfferPanels();
		
	}

	void DestroyAllOfferPanels()
	{
		// Destroy takes effect at the end of the frame, but clearing the list right away keeps
		// later purchase events from matching these panels.
		for (int i = 0; i < _offerPanels.Count; i++)
		{
			if (_offerPanels[i] != null)
			{
				Destroy(_offerPanels[i].gameObject);
			}
		}

		_offerPanels.Clear();
	}

	void HideProducts(Transform holder)
	{
		for (int i = holder.childCount - 1; i >= 0; i--)
		{
			holder.GetChild(i).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Only a real tab change does anything. Entry tweens are killed and both holders are snapped
	/// to full scale, so a cut-off pop-in leaves no item at zero scale.
	/// </summary>
	public void OnTabChipsClicked()
	{
		if (activeTab != ShopTab.CHIPS)
		{
			activeTab = ShopTab.CHIPS;

			if (OnShopTabChanged != null)
			{
				OnShopTabChanged(activeTab);
			}

			UpdateSections();
			GameEvents.SetUserInfoManual(PlayerManager.Instance.UserInfo);
			if (!chipsPressed)
			{
				StopCoroutine("Animate");
				KillTweens();
				QuickAnimate(holderChipsProducts, holderTicketsProducts);
				chipsPressed = true;
				ticketsPressed = false;
				ticketsScrollRect.verticalNormalizedPosition = 1;
			}
		}
	}

	/// <summary>
	/// This mirrors OnTabChipsClicked for the tickets tab, resetting the chips scroll and flag
	/// instead.
	/// </summary>
	public void OnTabTicketsClicked()
	{
		if (activeTab != ShopTab.TICKETS)
		{
			activeTab = ShopTab.TICKETS;

			if (OnShopTabChanged != null)
			{
				OnShopTabChanged(activeTab);
			}
			UpdateSections();
			GameEvents.SetUserInfoManual(PlayerManager.Instance.UserInfo);
			if (!ticketsPressed)
			{
				StopCoroutine("Animate");
				KillTweens();
				QuickAnimate(holderChipsProducts, holderTicketsProducts);
				ticketsPressed = true;
				chipsPressed = false;
				chipsScrollRect.verticalNormalizedPosition = 1;
			}
		}
	}

	IEnumerator Animate(Transform holder)
	{
		// Every child is zeroed first, so the whole list is hidden during the 0.1 second pause.
		// Items then grow over 0.3 seconds, starting 0.05 seconds apart. The null check skips
		// children destroyed during the waits.
		List<Transform> tempHolder = new List<Transform>();
		for (int i = 0; i < holder.childCount; i++)
		{
			Transform tempChild = holder.GetChild(i);
			tempHolder.Add(tempChild);
			tempChild.localScale = Vector2.zero;
		}

		yield return new WaitForSeconds(0.1f);

		for (int i = 0; i < tempHolder.Count; i++)
		{
			if (tempHolder[i] != null)
			{
				tempHolder[i].DOScale(1, 0.3f).SetEase(Ease.OutBack).SetId("Animation");
				yield return new WaitForSeconds(0.05f);
			}
		}
	}

	/// <summary>
	/// This sets both holders at once, undoing any zero scale an interrupted Animate left behind.
	/// </summary>
	void QuickAnimate(Transform chipsHolder, Transform ticketHolder)
	{
		for (int i = 0; i < chipsHolder.childCount; i++)
		{
			chipsHolder.GetChild(i).localScale = Vector2.one;
		}

		for (int i = 0; i < ticketHolder.childCount; i++)
		{
			ticketHolder.GetChild(i).localScale = Vector2.one;
		}
	}

	void UpdateSections()
	{
		// Both scrolls go back to the top on every section change, not only for the newly shown
		// tab.
		chipsScrollRect.verticalNormalizedPosition = 1;
		ticketsScrollRect.verticalNormalizedPosition = 1;

		if (activeTab == ShopTab.CHIPS)
		{
			holderChipsProducts.gameObject.SetActive(true);
			holderTicketsProducts.gameObject.SetActive(false);
			tabLineChips.gameObject.SetActive(true);
			tabLineTickets.gameObject.SetActive(false);
			tabChipsText.color = tabActiveColor;
			tabTicketsText.color = tabInactiveColor;
		}
		else
		{
			holderChipsProducts.gameObject.SetActive(false);
			holderTicketsProducts.gameObject.SetActive(true);
			tabLineChips.gameObject.SetActive(false);
			tabLineTickets.gameObject.SetActive(true);
			tabChipsText.color = tabInactiveColor;
			tabTicketsText.color = tabActiveColor;
		}
	}

	void KillTweens()
	{
		// Killing by id stops every tween tagged "Animation", both the pop-ins and the offer
		// shrinks from DestroyWithDelay.
		DOTween.Kill("Animation");
	}

	public void OnClickSpinButton()
	{
		MenuManager.Instance.Show<SpinShopMenu>();
	}
}
