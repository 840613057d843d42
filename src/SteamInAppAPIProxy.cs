/*
 * Sells chips and tickets for the signed-in Steam account through the game's server, driven by
 * actions that ReportAction receives. A "shopInit" action stores the chip and ticket product lists
 * and, if Steam is running, asks the server for prices. The reply writes price fields onto the
 * matching products and reports them to APIManager, with a map of prices by product id. A
 * "shopPurchaseProduct" action checks the connection, keeps the product in _pendingPurchase and
 * asks the server to buy it; the reply or an error then completes or fails the action and clears
 * the pending product. The loader overlay stays up for the purchase and is hidden again on each
 * outcome.
 */
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

/// <summary>
/// In-app purchases of the Steam build. Prices and purchases go through the game's server with
/// SteamRequest, for the signed-in Steam account.
/// </summary>
public class SteamInAppAPIProxy : IAPIProxy
{
    /// <summary>
    /// Static, so shared by every instance; raised with the bought product only after the server
    /// reports the purchase as completed and the action has been completed on APIManager.
    /// </summary>
    public static TransactionCompletedDelegate OnTransactionCompleted;

    private const string PRODUCT_LIST_URL = "https://verify.poker-service.example/steam/get_products";
    private const string PURCHASE_PRODUCT_URL = "https://verify.poker-service.example/steam/purchase_product";

    private List<ShopProduct> _chipShopProductList;
    private List<ShopProduct> _ticketShopProductList;

    private List<string> _interestedActions = new List<string>() { "shopPurchaseProduct", "shopInit" };
    public List<string> interestedActions
    {
        get { return _interestedActions; }
    }

    private int _instanceId;
    public int instanceId { get => _instanceId; set => _instanceId = value; }

    /// <summary>
    /// Holds the purchase in flight so that the result handlers, which only get the server's reply,
    /// can report the product. Only one purchase is tracked: a second request made before the first
    /// answer replaces it.
    /// </summary>
    private ShopProduct _pendingPurchase;

    /// <summary>
    /// The args are cast without checks: shopInit expects the chip list and then the ticket list,
    /// shopPurchaseProduct one ShopProduct. Wrong types throw InvalidCastException, too few args
    /// IndexOutOfRangeException, and any other action name does nothing.
    /// </summary>
    public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
    {
        switch (actionName)
        {
            case "shopInit":
                Initialize((List<ShopProduct>) args[0], (List<ShopProduct>) args[1]);
                break;

            case "shopPurchaseProduct":
                RequestPurchaseProduct((ShopProduct) args[0]);
                break;
        }
    }

    void IAPIProxy.Start()
    {
    }

    private void Initialize(List<ShopProduct> chipShopProductList, List<ShopProduct> ticketShopProductList)
    {
        // The lists are stored even when Steam is not running, so they are in place before any
        // price reply arrives.
        _chipShopProductList = chipShopProductList;
        _ticketShopProductList = ticketShopProductList;

        // Without the Steam client there is no account to price or sell for.
        if (!SteamManager.Initialized)
        {
            Singleton<APIManager>.Instance.FailAPIAction("shopInit", this, "SteamNotInitialized");
            return;
        }

        // The account's CSteamID is sent in its numeric string form.
        SteamRequest request = SteamRequest.Make(PRODUCT_LIST_URL, "steamId=" + SteamUser.GetSteamID());
        request.OnComplete += OnProductListResult;
        request.OnError += OnProductListError;
    }

    private void OnProductListResult(string result)
    {
        var productListResponse = JsonUtility.FromJson<ProductListResponse>(result);
        // A reply with a status other than "OK", or with no packages, fails shopInit through the
        // error path, with the raw reply as the message.
        if (productListResponse == null || productListResponse.status != "OK" || productListResponse.packages == null)
        {
            OnProductListError(result);
            return;
        }

        var priceInfos = new Dictionary<string, ProductPriceInfo>();
        foreach (var product in productListResponse.packages)
        {
            // Chip products are searched first, so an id found in both lists updates only the chip
            // product.
            ShopProduct shopProduct = GetFromList(product.productId, _chipShopProductList) ?? GetFromList(product.productId, _ticketShopProductList);
            if (shopProduct != null)
            {
                shopProduct.price = product.price;
                shopProduct.priceString = product.priceString;
                shopProduct.priceCurrencyCode = product.currencyCode;
            }

            // Every package gets an entry, even one whose id matches no shop product, and a
            // repeated id keeps the last package's price. For example, a package "p1" priced 4.99
            // sets the chip product "p1" and priceInfos["p1"] to 4.99.
            priceInfos[product.productId] = new ProductPriceInfo()
            {
                price = product.price,
                priceString = product.priceString,
                priceCurrencyCode = product.currencyCode
            };
        }

        // Passes the same list objects given to Initialize, which now carry the prices.
        Singleton<APIManager>.Instance.CompleteAPIAction("shopInit", this, "", _chipShopProductList, _ticketShopProductList, priceInfos);
    }

    private void OnProductListError(string error)
    {
        Debug.LogError("SteamInAppAPIProxy; product list failed: " + error);
        Singleton<APIManager>.Instance.FailAPIAction("shopInit", this, error);
    }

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

    private void RequestPurchaseProduct(ShopProduct shopProduct)
    {
        MenuManager.Instance.Show("LoaderOverlay");

        // The first callback fails the purchase as NO_INTERNET and hides the loader; the second
        // starts the purchase.
        Singleton<InternetConnection>.Instance.CheckConnection(() =>
        {
            MenuManager.Instance.Hide("LoaderOverlay");
            Singleton<APIManager>.Instance.FailAPIAction("shopPurchaseProduct", this, "NoInternet", PurchaseFailedReason.NO_INTERNET);
        },
        () =>
        {
            _pendingPurchase = shopProduct;
            // The server starts the transaction; Steam's overlay asks the user, and the answer
            // comes back when the user has confirmed or cancelled.
            SteamRequest request = SteamRequest.Make(PURCHASE_PRODUCT_URL, "steamId=" + SteamUser.GetSteamID() + "&productId=" + shopProduct.id);
            request.OnComplete += OnPurchaseResult;
            request.OnError += OnPurchaseError;
        });
    }

    private void OnPurchaseResult(string result)
    {
        MenuManager.Instance.Hide("LoaderOverlay");

        var response = JsonUtility.FromJson<PurchaseProductResponse>(result);
        // "completed" completes the action, "canceled" fails it as USER_CANCELED, and any other
        // status or a null response fails it as ERROR.
        if (response != null && response.status == "completed")
        {
            Singleton<APIManager>.Instance.CompleteAPIAction("shopPurchaseProduct", this, "", _pendingPurchase);
            OnTransactionCompleted?.Invoke(_pendingPurchase);
        }
        else if (response != null && response.status == "canceled")
        {
            Singleton<APIManager>.Instance.FailAPIAction("shopPurchaseProduct", this, "UserCanceled", PurchaseFailedReason.USER_CANCELED);
        }
        else
        {
            Singleton<APIManager>.Instance.FailAPIAction("shopPurchaseProduct", this, "PurchaseRequestFailed", PurchaseFailedReason.ERROR);
        }

        // This is cleared only after the callbacks above, so they still see the product.
        _pendingPurchase = null;
    }

    private void OnPurchaseError(string error)
    {
        MenuManager.Instance.Hide("LoaderOverlay");
        Debug.LogError("SteamInAppAPIProxy; purchase failed: " + error);
        Singleton<APIManager>.Instance.FailAPIAction("shopPurchaseProduct", this, "PurchaseRequestFailed", PurchaseFailedReason.ERROR);
        _pendingPurchase = null;
    }

    /// <summary>
    /// The signature of OnTransactionCompleted handlers.
    /// </summary>
    public delegate void TransactionCompletedDelegate(ShopProduct shopProduct);
}
