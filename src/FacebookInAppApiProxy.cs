/*
 * Connects the shop to Facebook in-app payments. After "shopInit" stores the chip and ticket
 * product lists, Start hooks scene loads and Facebook authentication. Either trigger fetches the
 * app's product prices from the Graph API and copies them onto matching shop products. The result
 * is reported back to APIManager as "shopInit". A purchase request checks the connection,
 * remembers the product as pending, opens the Facebook payment dialog, and then reports
 * completion, failure or cancel before clearing the pending product.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FacebookInAppApiProxy : IAPIProxy
{
    public static TransactionCompletedDelegate OnTransactionCompleted;
    
    private bool _initializingSucceeded;
    private List<ShopProduct> _chipShopProductList;
    private List<ShopProduct> _ticketShopProductList;
    
    /// <summary>
    /// The two action names ReportAction handles; any other name passed there is ignored.
    /// </summary>
    private List<string> _interestedActions = new List<string>() { "shopPurchaseProduct", "shopInit" };
	public List<string> interestedActions
	{
		get { return _interestedActions; }
	}

    private int _instanceId;
    public int instanceId { get => _instanceId; set => _instanceId = value; }
    
	private ShopProduct _pendingPurchase;
	private ShopProduct PendingPurchase
	{
		get { return _pendingPurchase; }
		set { _pendingPurchase = value; }
	}

	public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
	{
        switch (actionName)
		{
			case "shopInit":
                // Expects args[0] to be the chip product list and args[1] the ticket list; a wrong
                // type throws InvalidCastException.
                Initialize((List<ShopProduct>) args[0], (List<ShopProduct>) args[1]);
				break;
            
            case "shopPurchaseProduct":
                RequestPurchaseProduct((ShopProduct) args[0]);
                break;
        }
    }

    /// <summary>
    /// Product loading runs on every scene load except StartScreen and on each Facebook
    /// authentication, until one request succeeds.
    /// </summary>
    void IAPIProxy.Start()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        SocialManager.OnFacebookAuthenticated += OnFacebookAuthenticated;
    }

    private void OnFacebookAuthenticated()
    {
        GetProducts();
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode arg1)
    {
        if (scene.name != "StartScreen")
        {
            GetProducts();
        }
    }

    private void GetProducts()
    {
        if (!_initializingSucceeded && Singleton<SocialManager>.Instance.HasFacebookAuthentication)
        {
            FB.API("app/products", HttpMethod.GET, OnGetProductsResult);
        }
    }

    private void OnGetProductsResult(IGraphResult result)
    {
        // On error nothing is reported and _initializingSucceeded stays false, so the next scene
        // load or authentication retries.
        if (string.IsNullOrEmpty(result.Error))
        {
            _initializingSucceeded = true;
            var productListResponse = JsonUtility.FromJson<FacebookProductListResponse>(result.RawResult);
            var opencoinsProductPriceInfos = new Dictionary<string, ProductPriceInfo>();
            
            foreach (var product in productListResponse.data)
            {
                ShopProduct shopProduct = null;
                // Matching uses a substring of the product id. An id containing chip is looked up
                // in the chip list, otherwise one containing ticket in the ticket list. Other
                // products only get a price entry.
                if (product.product_id.Contains("chip"))
                {
                    shopProduct = GetFromList(product.product_id, _chipShopProductList);
                }else if (product.product_id.Contains("ticket"))
                {
                    shopProduct = GetFromList(product.product_id, _ticketShopProductList);
                }

                if (shopProduct != null)
                {
                    // Converts cents to whole units, e.g. 199 becomes 1.99.
                    shopProduct.price = product.price_amount_cents / 100f;
                    
                    shopProduct.priceString = product.price;
                    shopProduct.priceCurrencyCode = product.price_currency_code;
                }

                // Every returned product gets an entry whether or not it matched a shop product;
                // Dictionary.Add throws if the response repeats an id.
                opencoinsProductPriceInfos.Add(product.product_id, GetProductPriceInfo(product));
            }
            
            Singleton<APIManager>.Instance.CompleteAPIAction("shopInit", this, "", _chipShopProductList, _ticketShopProductList, opencoinsProductPriceInfos);
        }
    }

    private ProductPriceInfo GetProductPriceInfo(FacebookProduct product)
    {
        return new ProductPriceInfo()
        {
            price = product.price_amount_cents / 100f,
            priceString = product.price,
            priceCurrencyCode = product.price_currency_code
        };
    }

    /// <summary>
    /// Linear search by exact id that returns null when nothing matches. The list must already have
    /// been stored by shopInit.
    /// </summary>
    private ShopProduct GetFromList(string id, List<ShopProduct> shopProductList)
    {
        for (var i = 0; i < shopProductList.Count; i++)
        {
            if (shopProductList[i].id == id)
            {
                return shopProductList[i];
            }
        }

        return null;
    }

    private void Initialize(List<ShopProduct> chipShopProductList, List<ShopProduct> ticketShopProductList)
    {
        _chipShopProductList = chipShopProductList;
        _ticketShopProductList = ticketShopProductList;
    }
	
	public void RequestPurchaseProduct(ShopProduct shopProduct)
	{
        MenuManager.Instance.Show("LoaderOverlay");
        
        // The first callback handles a failed connection check: it hides the loader and reports
        // NoInternet. The second callback goes on with the purchase.
        Singleton<InternetConnection>.Instance.CheckConnection(() =>
        {
			MenuManager.Instance.Hide("LoaderOverlay");
			Singleton<APIManager>.Instance.FailAPIAction("shopPurchaseProduct", this, "NoInternet", PurchaseFailedReason.NO_INTERNET);
			return;
		},
            () =>
            {
                MakePurchaseProductRequest(shopProduct);
            });
	}

    private void MakePurchaseProductRequest(ShopProduct shopProduct)
    {
		// Only one purchase is tracked; a second request before the result arrives replaces it.
		PendingPurchase = shopProduct;
        
		PrivilioDebug.Log("RequestPurchaseProduct  package_id= " + shopProduct.id);
		
		// Requests quantity 1 of the product; the outcome arrives in OnPurchaseResult.
		FB.Canvas.PayWithProductId(shopProduct.id, "purchaseiap", 1, null, null, null, null, null, OnPurchaseResult);
    }
    
    void OnPurchaseResult(IPayResult result)
    {
	    PrivilioDebug.Log("OnPurchaseResult  result= " + result.RawResult);
	    
        MenuManager.Instance.Hide("LoaderOverlay");

        FacebookPurchaseResponse response = JsonUtility.FromJson<FacebookPurchaseResponse>(result.RawResult);

        // A completed status succeeds. Otherwise a non-empty error counts as a failure, and
        // anything else is treated as a user cancel.
        if (response.status == "completed")
        {
            Singleton<APIManager>.Instance.CompleteAPIAction("shopPurchaseProduct", this, "", PendingPurchase);
            OnTransactionCompleted?.Invoke(PendingPurchase);
        }
        else if(!string.IsNullOrEmpty(response.error))
        {
            Singleton<APIManager>.Instance.FailAPIAction("shopPurchaseProduct", this, "PurchaseRequestFailed", PurchaseFailedReason.ERROR);
            UnityEngine.Debug.LogError("OnPurchaseResult Error!");
        }
        else
        {
            Singleton<APIManager>.Instance.FailAPIAction("shopPurchaseProduct", this, "UserCanceled", PurchaseFailedReason.USER_CANCELED);
        }
        
        // Cleared only after the completion calls, which receive PendingPurchase as their
        // argument.
        PendingPurchase = null;
    }
    
    public delegate void TransactionCompletedDelegate(ShopProduct shopProduct);
}
