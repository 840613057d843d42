/*
 * Builds the chip and ticket shop catalogues from the attached ShopConfig, announces them to
 * APIManager as "shopInit" and takes the result and purchase outcomes back through APIManager's
 * completion and failure events. Purchases update spending statistics that are persisted through
 * SaveAndLoadProxy: counts, averaged product indexes and the total spent. A persisted tier index,
 * derived from cluster progress on scene loads and trophy clicks, chooses which cluster column of
 * the config supplies chip and ticket amounts. Shop windows and special offers read those
 * statistics to pick which packs to show. Start must fetch the config before Init runs, because
 * Init reads it.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Steamworks;

/// <summary>
/// The config component is required because Start fetches it with GetComponent and every catalogue
/// and offer lookup reads it.
/// </summary>
[RequireComponent(typeof(Shop.ShopConfig))]
public class ShopManager : MonoBehaviour
{
    public delegate void PurchaseFinishedDalegate(bool success);

    public delegate void ShopProductBoughtDelegate(ShopProduct shopProduct);

    public delegate void ShopUpdatedDelegate(int increasePercentage);

    public static ShopManager.ShopProductBoughtDelegate OnShopProductBought;

    public static ShopManager.PurchaseFinishedDalegate OnPurchaseFinished;

    public static ShopManager.ShopUpdatedDelegate OnShopUpdated;

    /// <summary>
    /// 45 percent cluster progress; UpdateShopIndex compares against the same value written inline.
    /// </summary>
    private const int CLUSTER_PROGRESS_FOR_SHOPUPDATE = 45;

	/// <summary>
	/// PlayerPrefs key for the tier index; LoadInt returns 0 while the key is absent.
	/// </summary>
	private const string SHOPUPDATEINDEX_SAVEKEY = "ShopUpdateIndex";

    private Shop.ShopConfig _config;

    private List<ShopProduct> _chipShopProductList;

    private List<ShopProduct> _ticketShopProductList;

    private static ShopManager _instance;

	private bool _initializingSucceeded;

	/// <summary>
	/// Set by scheduled discounts; while above zero, GetUpdatedShopProduct raises shop pack amounts
	/// by this percentage.
	/// </summary>
	private int discountPercentage;

	/// <summary>
	/// Lower bound for the persisted list indexes and for the start of a product window; Init sets
	/// it to 1.
	/// </summary>
	private int minProductListIndex;

	/// <summary>
	/// Lower bound applied to an offer's minimum product index in GetOffer; Init sets it to 1.
	/// </summary>
	private int minOfferIndex;

	private bool _pendingPurchase;

	public static ShopManager Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// The first instance keeps itself across scene loads, and any later copy destroys its own
    /// GameObject.
    /// </summary>
    private void Awake()
    {
        if (_instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>
    /// The config has to be assigned before Init, because Init builds the products and may compute
    /// the spending total from it.
    /// </summary>
    private void Start()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        MapEvents.OnClickedTrophy += OnClickedTrophy;
        GameEvents.OnGameActivated += OnGameActivated;
        ScheduledDiscountManager.OnScheduledDiscountActivated += OnScheduledDiscountActivated;
        _config = GetComponent<Shop.ShopConfig>();
        Init();
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        MapEvents.OnClickedTrophy -= OnClickedTrophy;
        GameEvents.OnGameActivated -= OnGameActivated;
        ScheduledDiscountManager.OnScheduledDiscountActivated -= OnScheduledDiscountActivated;
    }

    /// <summary>
    /// Routes failures by action name; a failed purchase must carry a PurchaseFailedReason in
    /// args[0], and other names apart from "abTest" are ignored.
    /// </summary>
    private void OnAPIActionFail(string actionName, IAPIProxy apiProxy, string message, object[] args)
    {
        if ("shopInit" != actionName)
        {
            if ("shopPurchaseProduct" != actionName)
            {
                if ("abTest" == actionName)
                {
                    Debug.Log("AB_TEST call failed");
                }
            }
            else
            {
                OnPurchaseFailed((PurchaseFailedReason)args[0]);
            }
        }
        else
        {
            OnInitFailed(message);
        }
    }

    /// <summary>
    /// The "shopInit" args must arrive as chip list, ticket list and price table, in that order; a
    /// purchase must carry the bought ShopProduct in args[0].
    /// </summary>
    private void OnAPIActionComplete(string actionName, IAPIProxy apiProxy, string message, object[] args)
    {
        if ("shopInit" != actionName)
        {
            if ("shopPurchaseProduct" == actionName)
			{
				OnPurchaseCompleted((ShopProduct)args[0]);
			}
		}
        else
        {
            OnInitCompleted((List<ShopProduct>)args[0], (List<ShopProduct>)args[1], (Dictionary<string, ProductPriceInfo>)args[2]);
        }
    }

    /// <summary>
    /// Stores the floor and tags two chip packs: floor 0 gives positions 3 and 5, floor 1 gives 4
    /// and 6, floor 2 gives 4 and 7. Any other value only stores the floor.
    /// </summary>
    private void SetMinimumShopIndex(int minIndex)
    {
		minProductListIndex = minIndex;
		switch (minProductListIndex)
		{
			case 0:
				SetChipShopTags(3, 5);
				break;
			case 1:
				SetChipShopTags(4, 6);
				break;
			case 2:
				SetChipShopTags(4, 7);
				break;
		}
    }

	/// <summary>
	/// Tags are written both on the live product objects and on every cluster entry of the matching
	/// config pack, so lists rebuilt by InitShopProducts carry them too; the chip list needs more
	/// entries than the larger index.
	/// </summary>
	private void SetChipShopTags(int mostPopularIndex, int bestValueIndex)
	{
		_chipShopProductList[mostPopularIndex].tag = ShopProductTag.MOST_POPULAR;
		foreach (ShopProductClusterData clusterData in _config.chipsProductList[mostPopularIndex].clusterDataList)
		{
			clusterData.tag = ShopProductTag.MOST_POPULAR;
		}
		_chipShopProductList[bestValueIndex].tag = ShopProductTag.BEST_VALUE;
		foreach (ShopProductClusterData clusterData2 in _config.chipsProductList[bestValueIndex].clusterDataList)
		{
			clusterData2.tag = ShopProductTag.BEST_VALUE;
		}
	}

    private void SetMinimumOfferIndex(int minIndex)
    {
		minOfferIndex = minIndex;
    }

    /// <summary>
    /// Calling this again without unsubscribing would attach the API handlers a second time, which
    /// is why OnGameActivated removes them first.
    /// </summary>
    public void Init()
    {
		// With no saved total, an estimate is made once from the stored purchase counts and
		// comfort indexes.
		if (!Singleton<SaveAndLoadProxy>.Instance.HasKey("TotalMoneySpend"))
		{
			TotalMoneySpend = CalculateTotalMoneySpend();
		}
		_chipShopProductList = InitShopProducts(ShopProductCurrencyType.CHIPS);
		_ticketShopProductList = InitShopProducts(ShopProductCurrencyType.TICKET);
		APIManager.OnAPIActionComplete += OnAPIActionComplete;
		APIManager.OnAPIActionFail += OnAPIActionFail;
		Singleton<APIManager>.Instance.ReportAPIAction("shopInit", new object[]{
				_chipShopProductList,
				_ticketShopProductList
			});
		// Runs after the lists are built, because the tagging indexes into _chipShopProductList.
		SetMinimumShopIndex(1);
		SetMinimumOfferIndex(1);
    }

	/// <summary>
	/// Leaving the flag false makes UpdatePrice keep the config prices and lets OnGameActivated
	/// retry Init.
	/// </summary>
	private void OnInitFailed(string message)
	{
		_initializingSucceeded = false;
	}

	/// <summary>
	/// The lists returned by the API replace the ones built from config, and the price table feeds
	/// GetPriceInfo.
	/// </summary>
	private void OnInitCompleted(List<ShopProduct> chipShopProductList, List<ShopProduct> ticketShopProductList, Dictionary<string, ProductPriceInfo> priceInfoTable)
	{
		_initializingSucceeded = true;
		_productPriceInfoTable = priceInfoTable;
		_chipShopProductList = chipShopProductList;
		_ticketShopProductList = ticketShopProductList;
	}

	/// <summary>
	/// The outcome arrives later through OnAPIActionComplete or OnAPIActionFail, which clear the
	/// pending flag.
	/// </summary>
	public void PurchaseProduct(ShopProduct shopProduct)
	{
		_pendingPurchase = true;
		Singleton<APIManager>.Instance.ReportAPIAction("shopPurchaseProduct", new object[] { shopProduct });
	}

	/// <summary>
	/// Creates one product per config entry, with its position as the index and a USD price string
	/// such as "$ 4.99". Amounts come from cluster entry 0 here; GetUpdatedShopProduct later swaps
	/// in the current tier.
	/// </summary>
	private List<ShopProduct> InitShopProducts(ShopProductCurrencyType productType)
	{
		List<ShopProduct> list = new List<ShopProduct>();
		List<ShopProductConfig> productConfigList = Instance.GetProductConfigList(productType);
		for (int i = 0; i < productConfigList.Count; i++)
		{
			ShopProduct shopProduct = new ShopProduct();
			ShopProductConfig shopProductConfig = productConfigList[i];
			shopProduct.index = i;
			shopProduct.id = shopProductConfig.id;
			shopProduct.type = productType.ToString();
			shopProduct.currencyType = shopProductConfig.productType;
			shopProduct.price = shopProductConfig.price;
			shopProduct.priceString = "$ " + shopProductConfig.price;
			shopProduct.priceCurrencyCode = "USD";
			ShopProductClusterData shopProductClusterData = shopProductConfig.clusterDataList[0];
			shopProduct.tag = shopProductClusterData.tag;
			shopProduct.chips = shopProductClusterData.chips;
			shopProduct.tickets = shopProductClusterData.tickets;
			shopProduct.discountAmount = shopProductClusterData.discountAmount;
			if (productType == ShopProductCurrencyType.TICKET)
			{
				// Every pack is measured against the first pack of its own list, so pack 0 always
				// gets 0 percent.
				shopProduct.percentageFree = GetPercentageFree(productConfigList[0].price, productConfigList[0].clusterDataList[0].tickets, productConfigList[i].price, productConfigList[i].clusterDataList[0].tickets);
			}
			else
			{
				shopProduct.percentageFree = GetPercentageFree(productConfigList[0].price, productConfigList[0].clusterDataList[0].chips, productConfigList[i].price, productConfigList[i].clusterDataList[0].chips);
			}
			list.Add(shopProduct);
		}
		return list;
	}

    /// <summary>
    /// The price ratio is floored to one decimal before scaling the base amount, and the bonus is
    /// floored to a multiple of 5. Example: base 1.99 for 1000, target 4.99 for 3000 gives ratio
    /// 2.5, an expected 2500, a 20 percent excess and a result of 20. Results under 5, negatives
    /// included, become 0.
    /// </summary>
    private int GetPercentageFree(float basePrice, int baseCurrencyAmount, float targetPrice, int targetCurrencyAmount)
    {
        float expectedAmount = Mathf.FloorToInt(10f * targetPrice / basePrice) / 10f * baseCurrencyAmount;
        int percentageFree = Mathf.FloorToInt(100f * (targetCurrencyAmount - expectedAmount) / expectedAmount / 5f) * 5;
        if (percentageFree < 5)
        {
            percentageFree = 0;
        }
        return percentageFree;
    }

	/// <summary>
	/// Running USD total, raised by the config price of each completed purchase.
	/// </summary>
	public float TotalMoneySpend
	{
		get
		{
			return Singleton<SaveAndLoadProxy>.Instance.LoadFloat("TotalMoneySpend");
		}
		private set
		{
			Singleton<SaveAndLoadProxy>.Instance.SaveFloat("TotalMoneySpend", value);
		}
	}

    /// <summary>
    /// Every bound is exclusive: exactly 20 spent gives segment 3, while 20.01 gives 4. Nothing
    /// spent gives 0.
    /// </summary>
    public int GetUserPayingSegment()
    {
        float totalMoneySpend = Instance.TotalMoneySpend;
        if (totalMoneySpend > 100f)
        {
            return 6;
        }
        if (totalMoneySpend > 50f)
        {
            return 5;
        }
        if (totalMoneySpend > 20f)
        {
            return 4;
        }
        if (totalMoneySpend > 10f)
        {
            return 3;
        }
        if (totalMoneySpend > 5f)
        {
            return 2;
        }
        if (totalMoneySpend > 0f)
        {
            return 1;
        }
        return 0;
    }

    private float CalculateTotalMoneySpend()
	{
		return GetTotalMoneySpendOnProductType(ChipsProductComfortIndex, ChipsProductBoughtAmount, _config.chipsProductList) + GetTotalMoneySpendOnProductType(TicketsProductComfortIndex, TicketsProductBoughtAmount, _config.ticketProductList);
	}

	/// <summary>
	/// Linear interpolation between the packs around a fractional comfort index. Example: comfort
	/// 2.4 with prices 4.99 and 9.99 gives 6.99, and three purchases give 20.97. The ceiling index
	/// must still be inside the list.
	/// </summary>
	private float GetTotalMoneySpendOnProductType(float comfortIndex, float boughtAmount, List<ShopProductConfig> shopProductList)
	{
		int index = Mathf.FloorToInt(comfortIndex);
		int index2 = Mathf.CeilToInt(comfortIndex);
		float price = shopProductList[index].price;
		float price2 = shopProductList[index2].price;
		float interpolatedPrice = price + (price2 - price) * (comfortIndex - index);
		return boughtAmount * interpolatedPrice;
	}

	/// <summary>
	/// Count of chip purchases, spin-token purchases included, stored as a float.
	/// </summary>
	private float ChipsProductBoughtAmount
	{
		get
		{
			return Singleton<SaveAndLoadProxy>.Instance.LoadFloat("ChipsProductBoughtAmount");
		}
		set
		{
			Singleton<SaveAndLoadProxy>.Instance.SaveFloat("ChipsProductBoughtAmount", value);
		}
	}

	/// <summary>
	/// Both accessors clamp to minProductListIndex, and the getter also writes the clamped value
	/// back to storage.
	/// </summary>
	private float ChipsProductListIndex
	{
		get
		{
			if (Singleton<SaveAndLoadProxy>.Instance.LoadFloat("ChipsProductListIndex") < (float)minProductListIndex)
			{
				Singleton<SaveAndLoadProxy>.Instance.SaveFloat("ChipsProductListIndex", minProductListIndex);
			}
			return Singleton<SaveAndLoadProxy>.Instance.LoadFloat("ChipsProductListIndex");
		}
		set
		{
			if (value < (float)minProductListIndex)
			{
				value = (float)minProductListIndex;
			}
			Singleton<SaveAndLoadProxy>.Instance.SaveFloat("ChipsProductListIndex", value);
		}
	}

	/// <summary>
	/// Plain running mean of the indexes of bought chip packs; it starts at 0 when nothing is
	/// stored.
	/// </summary>
	private float ChipsProductComfortIndex
	{
		get
		{
			return Singleton<SaveAndLoadProxy>.Instance.LoadFloat("ChipsProductComfortIndex");
		}
		set
		{
			Singleton<SaveAndLoadProxy>.Instance.SaveFloat("ChipsProductComfortIndex", value);
		}
	}

	private float TicketsProductBoughtAmount
	{
		get
		{
			return Singleton<SaveAndLoadProxy>.Instance.LoadFloat("TicketsProductBoughtAmount");
		}
		set
		{
			Singleton<SaveAndLoadProxy>.Instance.SaveFloat("TicketsProductBoughtAmount", value);
		}
	}

	private float TicketsProductListIndex
	{
		get
		{
			if (Singleton<SaveAndLoadProxy>.Instance.LoadFloat("TicketsProductListIndex") < (float)minProductListIndex)
			{
				Singleton<SaveAndLoadProxy>.Instance.SaveFloat("TicketsProductListIndex", minProductListIndex);
			}
			return Singleton<SaveAndLoadProxy>.Instance.LoadFloat("TicketsProductListIndex");
		}
		set
		{
			if (value < (float)minProductListIndex)
			{
				value = (float)minProductListIndex;
			}
			Singleton<SaveAndLoadProxy>.Instance.SaveFloat("TicketsProductListIndex", value);
		}
	}

	private float TicketsProductComfortIndex
	{
		get
		{
			return Singleton<SaveAndLoadProxy>.Instance.LoadFloat("TicketsProductComfortIndex");
		}
		set
		{
			Singleton<SaveAndLoadProxy>.Instance.SaveFloat("TicketsProductComfortIndex", value);
		}
	}

	/// <summary>
	/// Returns a window of productAmount packs that begins at the floored list index. The window is
	/// pulled back to fit the end of the list but never starts below minProductListIndex. Example
	/// with 8 packs and index 6: an amount of 4 yields packs 4 to 7, while an amount of 10 yields
	/// packs 1 to 7.
	/// </summary>
	public List<ShopProduct> GetProductList(int productAmount, ShopProductCurrencyType productType)
	{
		List<ShopProduct> list = new List<ShopProduct>();
		List<ShopProduct> productList = GetProductList(productType);
		int productListIndex = GetProductListIndex(productType);
		if (productList.Count - productListIndex < productAmount)
		{
			productListIndex = productList.Count - productAmount;
			if (productListIndex < minProductListIndex)
			{
				productListIndex = minProductListIndex;
				productAmount = productList.Count - productListIndex;
			}
		}
		for (int i = productListIndex; i < productListIndex + productAmount; i++)
		{
			list.Add(GetUpdatedShopProduct(i, productType, false));
		}
		return list;
	}
	
	/// <summary>
	/// Writes the current tier's amounts onto the stored list entry and returns that same entry.
	/// When a discount applies, discountAmount holds the undiscounted amount and the amount is
	/// raised and rounded up; 20 percent on 1000 chips gives 1200. The tier index must be valid for
	/// clusterDataList.
	/// </summary>
	private ShopProduct GetUpdatedShopProduct(int index, ShopProductCurrencyType productType, bool ignoreDiscount = false)
	{
		ShopProduct shopProduct = GetProductList(productType)[index];
		ShopProductClusterData shopProductClusterData = GetProductConfigList(productType)[index].clusterDataList[ShopUpdateIndex];
		if (discountPercentage > 0 && productType == ShopProductCurrencyType.CHIPS && !ignoreDiscount)
		{
			shopProduct.discountAmount = shopProductClusterData.chips;
			shopProduct.chips = Mathf.CeilToInt((float)(discountPercentage + 100) * (float)shopProductClusterData.chips / 100f);
		}
		else
		{
			shopProduct.chips = shopProductClusterData.chips;
		}
		if (discountPercentage > 0 && productType == ShopProductCurrencyType.TICKET && !ignoreDiscount)
		{
			shopProduct.discountAmount = shopProductClusterData.tickets;
			shopProduct.tickets = Mathf.CeilToInt((float)(discountPercentage + 100) * (float)shopProductClusterData.tickets / 100f);
		}
		else
		{
			shopProduct.tickets = shopProductClusterData.tickets;
		}
		return shopProduct;
	}

    /// <summary>
    /// The tier is recomputed on load only while it has never been saved or is stored as -1, which
    /// the cluster-minus-one branches give for a cluster whose value is 0.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        if (!Singleton<SaveAndLoadProxy>.Instance.HasKey(SHOPUPDATEINDEX_SAVEKEY) || ShopUpdateIndex == -1)
        {
            UpdateShopIndex(scene);
        }
    }

    /// <summary>
    /// Trophy clicks always recompute the tier, whatever value is saved.
    /// </summary>
    private void OnClickedTrophy(Spot spot)
    {
        UpdateShopIndex(SceneManager.GetActiveScene());
    }

	/// <summary>
	/// An init that failed is retried on activation, with the handlers removed first so they stay
	/// attached once.
	/// </summary>
	private void OnGameActivated(int obj)
	{
		if (!_initializingSucceeded)
		{
			APIManager.OnAPIActionComplete -= OnAPIActionComplete;
			APIManager.OnAPIActionFail -= OnAPIActionFail;
			Init();
		}
	}

    /// <summary>
    /// In the world scene the tier is the active cluster at 45 percent progress or more, otherwise
    /// the cluster before it; cluster 3 at 0.5 progress gives 3, and at 0.3 gives 2. In the poker
    /// scene trophy and main spots use their cluster minus one, and other spots use 0. Any other
    /// scene leaves the tier unchanged.
    /// </summary>
    private void UpdateShopIndex(Scene scene)
    {
        if (scene.name == "WorldSceneNewV3")
        {
			ClusterID activeCluster = WorldManager.Instance.GetActiveCluster();
            float clusterProgress = WorldManager.Instance.GetClusterProgress(activeCluster);
            if (clusterProgress * 100f >= 45f)
            {
                ShopUpdateIndex = (int)activeCluster;
            }
            else
            {
                ShopUpdateIndex = (int)(activeCluster - 1);
            }
        }
        else if (scene.name == "Poker")
        {
            if (Singleton<MatchManager>.Instance.CurrentSpot.spotType == SpotType.TROPHY || Singleton<MatchManager>.Instance.CurrentSpot.spotType == SpotType.MainSpot)
            {
                ShopUpdateIndex = (int)(Singleton<MatchManager>.Instance.CurrentSpot.clusterId - 1);
            }
            else
            {
                ShopUpdateIndex = 0;
            }
        }
    }

    /// <summary>
    /// Selects the cluster column read by GetUpdatedShopProduct and by the offers.
    /// </summary>
    public int ShopUpdateIndex
	{
		get
		{
			return Singleton<SaveAndLoadProxy>.Instance.LoadInt(SHOPUPDATEINDEX_SAVEKEY);
		}
		// Saves only on change, and raises OnShopUpdated only for a step up of exactly one to a
		// positive tier: 2 to 3 notifies, while 2 to 4 or 3 to 2 do not.
		private set
		{
			int savedIndex = Singleton<SaveAndLoadProxy>.Instance.LoadInt(SHOPUPDATEINDEX_SAVEKEY);
			if (savedIndex != value)
			{
				Singleton<SaveAndLoadProxy>.Instance.SaveInt(SHOPUPDATEINDEX_SAVEKEY, value);
				if (value > 0 && value == savedIndex + 1 && OnShopUpdated != null)
				{
					OnShopUpdated(GetChipRewardIncreasePercentage(savedIndex, value));
				}
			}
		}
	}

    /// <summary>
    /// Compares the first chip pack's amount in the two tiers, floored to a multiple of 10; 1000 to
    /// 1250 chips gives 20.
    /// </summary>
    private int GetChipRewardIncreasePercentage(int indexOld, int indexNew)
	{
		List<ShopProductConfig> productConfigList = GetProductConfigList(ShopProductCurrencyType.CHIPS);
		int chips = productConfigList[0].clusterDataList[indexOld].chips;
		int chips2 = productConfigList[0].clusterDataList[indexNew].chips;
		return Mathf.FloorToInt(100f * (float)(chips2 - chips) / (float)chips / 10f) * 10;
	}

	/// <summary>
	/// Reasons other than these two show no message.
	/// </summary>
	private void ShowPurchaseFailedMessage(PurchaseFailedReason reason)
	{
		switch (reason)
		{
		case PurchaseFailedReason.NO_INTERNET:
			MenuManager.Instance.Show<MessageMenu>(new object[]
			{
				LanguageManager.GetText("PURCHASE_FAILED_TITLE").ToUpper(),
				LanguageManager.GetText("PURCHASE_FAILED_MESSAGE")
			});
			break;
		case PurchaseFailedReason.ERROR:
			MenuManager.Instance.Show<MessageMenu>(new object[]
			{
				LanguageManager.GetText("PURCHASE_FAILED_TITLE").ToUpper(),
				LanguageManager.GetText("PURCHASE_FAILED_MESSAGE2")
			});
			break;
		}
	}

    private void OnPurchaseFailed(PurchaseFailedReason reason)
    {
        _pendingPurchase = false;
        ShowPurchaseFailedMessage(reason);
        if (OnPurchaseFinished != null)
        {
            OnPurchaseFinished(false);
        }
    }

	/// <summary>
	/// Each count is raised before its averages are updated, because both averaging formulas read
	/// the new count. Spin-token purchases update the chip statistics.
	/// </summary>
	private void OnPurchaseCompleted(ShopProduct shopProduct)
	{
		_pendingPurchase = false;
		ShopProductCurrencyType currencyType = shopProduct.currencyType;
		switch (currencyType)
		{
			case ShopProductCurrencyType.CHIPS:
				ChipsProductBoughtAmount += 1f;
				// Running average in which the starting value counts as one extra sample: from 1,
				// a first purchase of pack 5 gives (1*1+5)/2 = 3.
				ChipsProductListIndex = (ChipsProductListIndex * ChipsProductBoughtAmount + (float)shopProduct.index) / (ChipsProductBoughtAmount + 1f);
				ChipsProductComfortIndex = (ChipsProductComfortIndex * (ChipsProductBoughtAmount - 1f) + (float)shopProduct.index) / ChipsProductBoughtAmount;
				break;
			case ShopProductCurrencyType.TICKET:
				TicketsProductBoughtAmount += 1f;
				TicketsProductListIndex = (TicketsProductListIndex * TicketsProductBoughtAmount + (float)shopProduct.index) / (TicketsProductBoughtAmount + 1f);
				TicketsProductComfortIndex = (TicketsProductComfortIndex * (TicketsProductBoughtAmount - 1f) + (float)shopProduct.index) / TicketsProductBoughtAmount;
				break;
			case ShopProductCurrencyType.SPIN_TOKEN:
				ChipsProductBoughtAmount += 1f;
				ChipsProductListIndex = (ChipsProductListIndex * ChipsProductBoughtAmount + (float)shopProduct.index) / (ChipsProductBoughtAmount + 1f);
				ChipsProductComfortIndex = (ChipsProductComfortIndex * (ChipsProductBoughtAmount - 1f) + (float)shopProduct.index) / ChipsProductBoughtAmount;
				break;
		}
		// Price comes from the config at the product's index, so for spin tokens it is read from
		// the chip list.
		TotalMoneySpend += GetProductConfigList(shopProduct.currencyType)[shopProduct.index].price;
		PlayerManager.Instance.UserChips += shopProduct.chips;
		if (shopProduct.chips > 0)
		{
			// "PURCHASE_" plus the product's type string must name a SourceType member, or
			// Enum.Parse throws.
			GameEvents.Source((SourceType)Enum.Parse(typeof(SourceType), "PURCHASE_" + shopProduct.type), ShopProductCurrencyType.CHIPS, shopProduct.chips);
		}
		PlayerManager.Instance.UserTickets += shopProduct.tickets;
		if (shopProduct.tickets > 0)
		{
			GameEvents.Source((SourceType)Enum.Parse(typeof(SourceType), "PURCHASE_" + shopProduct.type), ShopProductCurrencyType.TICKET, shopProduct.tickets);
		}
		if (shopProduct != null && OnShopProductBought != null)
		{
			OnShopProductBought(shopProduct);
		}
		if (OnPurchaseFinished != null)
		{
			OnPurchaseFinished(true);
		}
		if (shopProduct.currencyType == ShopProductCurrencyType.SPIN_TOKEN)
		{
			// Spin-token purchases additionally open the spin shop after the listeners have been
			// notified.
			MenuManager.Instance.Show<SpinShopMenu>(new object[0]);
		}
	}

    public int GetProductBoughtAmount()
    {
        // Sum of both float counts, truncated.
        return (int)(TicketsProductBoughtAmount + ChipsProductBoughtAmount);
    }

    /// <summary>
    /// Copies price and currency text from the current list entry at the same index only after a
    /// successful init; otherwise the product is returned unchanged.
    /// </summary>
    public ShopProduct UpdatePrice(ShopProduct shopProduct)
    {
        if (_initializingSucceeded)
        {
            ShopProduct shopProduct2 = GetProductList(shopProduct.currencyType)[shopProduct.index];
            shopProduct.price = shopProduct2.price;
            shopProduct.priceString = shopProduct2.priceString;
            shopProduct.priceCurrencyCode = shopProduct2.priceCurrencyCode;
        }
        return shopProduct;
    }

    private Dictionary<string, ProductPriceInfo> _productPriceInfoTable = new Dictionary<string, ProductPriceInfo>();

    /// <summary>
    /// The table stays empty until init completes, so unknown ids log an error and return a new
    /// ProductPriceInfo.
    /// </summary>
    public ProductPriceInfo GetPriceInfo(string productId)
    {
        if (_productPriceInfoTable.ContainsKey(productId))
        {
            return _productPriceInfoTable[productId];
        }
        Debug.LogError("Error: GetPriceInfo has no info for " + productId);
        return new ProductPriceInfo();
    }

    /// <summary>
    /// The start index is one above the relevant comfort index, rounded up, so a comfort of 2.3
    /// gives 4; spin tokens use a fixed index per product id. It is then raised to the offer's
    /// minimum, which is itself first raised to minOfferIndex and written back into offerData. For
    /// non-spin offers above index 1 the bonus is capped at 100 percent.
    /// </summary>
    public ShopProduct GetOffer(OfferData offerData)
    {
        if (offerData.minShopProductIndex < minOfferIndex)
        {
            offerData.minShopProductIndex = minOfferIndex;
        }
        int productIndex = 0;
        if (offerData.type == OfferType.OUT_OF_TICKETS)
        {
            productIndex = Mathf.CeilToInt(TicketsProductComfortIndex + 1f);
        }
        else if (offerData.type == OfferType.SPIN_TOKEN)
        {
            productIndex = GetOfferProductIndex(offerData);
        }
        else
        {
            productIndex = Mathf.CeilToInt(ChipsProductComfortIndex + 1f);
        }
        if (offerData.minShopProductIndex > productIndex)
        {
            productIndex = offerData.minShopProductIndex;
        }
        if (offerData.type != OfferType.SPIN_TOKEN && productIndex > 1 && offerData.increasePercentage > 100)
        {
            offerData.increasePercentage = 100;
        }
        if (offerData.type == OfferType.OUT_OF_TICKETS)
        {
            return GetTicketForOffer(offerData, offerData.increasePercentage, productIndex);
        }
        if (offerData.type == OfferType.OUT_OF_CHIPS)
        {
            return GetChipsForOffer(offerData, offerData.increasePercentage, productIndex, false);
        }
        if (offerData.type == OfferType.SPIN_TOKEN)
        {
            ShopProduct chipsForOffer = GetChipsForOffer(offerData, offerData.increasePercentage, productIndex, true);
            chipsForOffer.currencyType = ShopProductCurrencyType.SPIN_TOKEN;
            chipsForOffer.productType = offerData.productType;
            chipsForOffer.productAmount = offerData.productAmount;
            chipsForOffer.productId = offerData.productId;
            chipsForOffer.tickets = 0;
            chipsForOffer.chips = 0;
            return chipsForOffer;
        }
        // Combined offers split the bonus as (100 + p) / 2 - 100 in integer math: p = 100 gives 0,
        // and p = 50 gives -25, which means 75 percent of the base amounts.
        int increasePercentage = (100 + offerData.increasePercentage) / 2 - 100;
        ShopProduct chipsForOffer2 = GetChipsForOffer(offerData, increasePercentage, productIndex, false);
        ShopProduct ticketForOffer = GetTicketForOffer(offerData, increasePercentage, productIndex);
        chipsForOffer2.currencyType = ShopProductCurrencyType.CHIPS;
        chipsForOffer2.tickets = ticketForOffer.tickets;
        return chipsForOffer2;
    }

	/// <summary>
	/// Unknown ids get 4, the same as "megaSpinToken".
	/// </summary>
	private int GetOfferProductIndex(OfferData offerData)
	{
		string productId = offerData.productId;
		switch (productId)
		{
			case "superSpinToken":
				return 0;
			case "megaSpinToken":
				return 4;
			case "ultraSpinToken":
				return 7;
			default:
				return 4;
		}
	}

	/// <summary>
	/// The index is capped at 5 and then raised to the ticket list index, so the lower bound wins
	/// when the two conflict. Amounts are taken without the shop discount and scaled with rounding
	/// up: 50 percent on 200 tickets gives 300.
	/// </summary>
	private ShopProduct GetTicketForOffer(OfferData offerData, int increasePercentage, int comfortIndex)
	{
		ShopProduct shopProduct = new ShopProduct();
		if (comfortIndex > 5)
		{
			comfortIndex = 5;
		}
		int productListIndex = GetProductListIndex(ShopProductCurrencyType.TICKET);
		if (comfortIndex < productListIndex)
		{
			comfortIndex = productListIndex;
		}
		ShopProduct updatedShopProduct = GetUpdatedShopProduct(comfortIndex, ShopProductCurrencyType.TICKET, true);
		shopProduct = ShopProduct.Clone(updatedShopProduct);
		shopProduct = ShopProduct.Clone(updatedShopProduct);
		shopProduct.id = shopProduct.id.Replace("ticketpack", "offerpack");
		shopProduct.type = offerData.type.ToString();
		shopProduct.currencyType = ShopProductCurrencyType.TICKET;
		shopProduct.tickets = Mathf.CeilToInt((float)(increasePercentage + 100) * (float)shopProduct.tickets / 100f);
		return shopProduct;
	}

	/// <summary>
	/// With useFixedIndex the index is used as given; otherwise it is capped at 7 and then raised
	/// to the chip list index. Unlike tickets, the scaled chip amount is truncated.
	/// </summary>
	private ShopProduct GetChipsForOffer(OfferData offerData, int increasePercentage, int comfortIndex, bool useFixedIndex = false)
	{
		ShopProduct shopProduct = new ShopProduct();
		if (!useFixedIndex)
		{
			if (comfortIndex > 7)
			{
				comfortIndex = 7;
			}
			int productListIndex = GetProductListIndex(ShopProductCurrencyType.CHIPS);
			if (comfortIndex < productListIndex)
			{
				comfortIndex = productListIndex;
			}
		}
		ShopProduct updatedShopProduct = GetUpdatedShopProduct(comfortIndex, ShopProductCurrencyType.CHIPS, true);
		shopProduct = ShopProduct.Clone(updatedShopProduct);
		shopProduct.id = shopProduct.id.Replace("chipspack", "offerpack");
		shopProduct.type = offerData.type.ToString();
		shopProduct.chips = (int)((float)(increasePercentage + 100) * (float)shopProduct.chips / 100f);
		shopProduct.currencyType = ShopProductCurrencyType.CHIPS;
		return shopProduct;
	}

	/// <summary>
	/// Every type other than TICKET reads the chip config list.
	/// </summary>
	public List<ShopProductConfig> GetProductConfigList(ShopProductCurrencyType productType)
	{
		switch (productType)
		{
			case ShopProductCurrencyType.CHIPS:
				return _config.chipsProductList;
			case ShopProductCurrencyType.TICKET:
				return _config.ticketProductList;
		}
		return _config.chipsProductList;
	}

	/// <summary>
	/// Every type other than TICKET reads the chip product list.
	/// </summary>
	public List<ShopProduct> GetProductList(ShopProductCurrencyType productType)
	{
		switch (productType)
		{
			case ShopProductCurrencyType.CHIPS:
				return _chipShopProductList;
			case ShopProductCurrencyType.SPIN_TOKEN:
			case ShopProductCurrencyType.MULTIPLIER:
			default:
				return _chipShopProductList;
			case ShopProductCurrencyType.TICKET:
				return _ticketShopProductList;
		}
	}

	/// <summary>
	/// Floors the stored average; every type other than CHIPS reads the ticket index.
	/// </summary>
	private int GetProductListIndex(ShopProductCurrencyType productType)
	{
		if (productType == ShopProductCurrencyType.CHIPS)
		{
			return Mathf.FloorToInt(ChipsProductListIndex);
		}
		return Mathf.FloorToInt(TicketsProductListIndex);
	}

    /// <summary>
    /// The new percentage takes effect on later GetUpdatedShopProduct calls; nothing in this class
    /// resets it.
    /// </summary>
    private void OnScheduledDiscountActivated(DiscountItem discountItem)
    {
        discountPercentage = discountItem.percentage;
    }
}
