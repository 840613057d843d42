/*
 * Wraps Unity IAP for the shop: shopInit registers products and initializes purchasing, and
 * shopPurchaseProduct starts a purchase. Unity IAP answers through the IStoreListener callbacks,
 * which write store prices into the caller's ShopProduct objects and report results to APIManager.
 * A purchase must follow a successful initialization, because PurchaseProduct uses the controller
 * stored by OnInitialized. The product being bought is held in one pending slot, which
 * ProcessPurchase reports and also broadcasts through OnTransactionCompleted.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using System;

public class UnityInAppAPIProxy : IAPIProxy, IStoreListener
{
    public delegate void TransactionCompletedDelegate(ShopProduct shopProduct, PurchaseEventArgs e);
    /// <summary>
    /// Static, so listeners such as AppsflyerAPIProxy hear purchases from any instance. It is
    /// invoked after APIManager is told the purchase completed.
    /// </summary>
    public static TransactionCompletedDelegate OnTransactionCompleted;

    private IStoreController controller;
    private IExtensionProvider extensions;

    public Dictionary<string, Product> _iapProducts;
    List<ShopProduct> _chipShopProductList;
    List<ShopProduct> _ticketShopProductList;

    private bool _initializingSucceeded;

    private List<string> _interestedActions = new List<string> {"shopInit","shopPurchaseProduct"};
    private int _instanceId;

    WWWForm productCallback;
    ShopProduct _pendingPurchase;

    public int instanceId
    {
        get { return _instanceId; }
        set
        {
            _instanceId = value;
        }
    }

    public List<string> interestedActions
    {
        get { return _interestedActions; }
    }
      
    public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
    {
        if (actionName == "shopInit")
        {
            // shopInit expects the chip list, then the ticket list; wrong types throw
            // InvalidCastException.
            Initialize((List<ShopProduct>)args[0], (List<ShopProduct>)args[1]);
        }
        else if (actionName == "shopPurchaseProduct")
        {
            PurchaseProduct((ShopProduct)args[0]);
        }
    }


    public void Start ()
	{
        Debug.Log("********************************");
    }

    public void Initialize(List<ShopProduct> chipShopProductList, List<ShopProduct> ticketShopProductList)
    {
        PrivilioDebug.Log("UnityInAppAPIProxy Initialize ");

        // Kept so the store callback can write prices into these same objects, which the caller
        // then sees when shopInit completes.
        _chipShopProductList = chipShopProductList;
        _ticketShopProductList = ticketShopProductList;

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        List<ShopProductConfig> _shopProductConfigList = new List<ShopProductConfig>();
        _shopProductConfigList.AddRange(ShopManager.Instance.GetProductConfigList(ShopProductCurrencyType.CHIPS));
        _shopProductConfigList.AddRange(ShopManager.Instance.GetProductConfigList(ShopProductCurrencyType.TICKET));
                                        
         for (int i = 0; i < _shopProductConfigList.Count; i++)
         {
           // Every configured id is registered as consumable. CHIPS entries also register a second
           // id with chipspack replaced by offerpack, e.g. x_chipspack_1 becomes x_offerpack_1.
           builder.AddProduct(_shopProductConfigList[i].id, ProductType.Consumable);

           if (_shopProductConfigList[i].productType == ShopProductCurrencyType.CHIPS)
           {
               builder.AddProduct(_shopProductConfigList[i].id.Replace("chipspack", "offerpack"), ProductType.Consumable);
           }
         }

        // Three spin packs are registered outside the config lists.
        builder.AddProduct(ShopProductId.SPINPACK_01, ProductType.Consumable);
        builder.AddProduct(ShopProductId.SPINPACK_05, ProductType.Consumable);
        builder.AddProduct(ShopProductId.SPINPACK_08, ProductType.Consumable);
        
        // Asynchronous: the result arrives in OnInitialized or OnInitializeFailed on this object.
        UnityPurchasing.Initialize (this, builder);
    }

    #region IStoreListener implementation
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _initializingSucceeded = true;
        this.controller = controller;
        this.extensions = extensions;

        _iapProducts = new Dictionary<string, Product>();

        Dictionary<string, ProductPriceInfo> productPriceInfoDict = new Dictionary<string, ProductPriceInfo>();

        // Every store product gets a price entry keyed by its id, including ids with no matching
        // ShopProduct.
        foreach (var product in controller.products.all)
        {
            _iapProducts.Add(product.definition.id, product);
            productPriceInfoDict.Add(product.definition.id, GetProductPriceInfo(product));
            UpdateShopProduct(product);
        }

        // Completes shopInit with the two lists, now carrying store prices, and the price
        // dictionary.
        Singleton<APIManager>.Instance.CompleteAPIAction("shopInit", this, "", _chipShopProductList, _ticketShopProductList, productPriceInfoDict);
    }

    private ProductPriceInfo GetProductPriceInfo(Product product)
    {
        return new ProductPriceInfo
        {
            price = (float)product.metadata.localizedPrice,
            priceString = product.metadata.localizedPriceString,
            priceCurrencyCode = product.metadata.isoCurrencyCode
        };
    }

    private void UpdateShopProduct(Product product)
    {
        ShopProduct shopProduct = null;

        // Picks a list by substring: ids containing chip search the chip list, otherwise ids
        // containing ticket search the ticket list. Other ids are left alone.
        if (product.definition.id.Contains("chip")) {
            shopProduct = GetFromList(product.definition.id, _chipShopProductList);
        } else if (product.definition.id.Contains("ticket")) {
            shopProduct = GetFromList(product.definition.id, _ticketShopProductList);
        }
     
        if (shopProduct != null) {
            shopProduct.price = (float)product.metadata.localizedPrice;
            shopProduct.priceString = product.metadata.localizedPriceString;
            shopProduct.priceCurrencyCode = product.metadata.isoCurrencyCode;
        }
    }

    /// <summary>
    /// Linear search returning the first exact id match, or null when nothing matches.
    /// </summary>
    private ShopProduct GetFromList(string id, List<ShopProduct> shopProductList)
    {
        for (int index = 0; index < shopProductList.Count; index++) {
            if(shopProductList[index].id == id) {
                return shopProductList[index];
            }
        }

        return null;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        _initializingSucceeded = false;
        PrivilioDebug.Log("IAPManager Initialize Failed " + error.ToString());
        // The failure reason's text becomes the error message.
        Singleton<APIManager>.Instance.FailAPIAction("shopInit", this, error.ToString());
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        PrivilioDebug.Log("PurchaseProcessingResult success " + this + ", instanceId:" + instanceId);

        // The pending product, not e.purchasedProduct, decides what is reported; with no pending
        // product, only an error is logged.
        ShopProduct shopProduct = PendingPurchase;

        if (shopProduct != null)
        {
            Singleton<APIManager>.Instance.CompleteAPIAction("shopPurchaseProduct", this, "", shopProduct);

            if(OnTransactionCompleted != null)
            {
                OnTransactionCompleted(shopProduct, e);
            }
        }
        else
        {
            Debug.LogError("ProcessPurchase shopProduct = null:  " + e.purchasedProduct.definition.id);
        }
        
        // Cleared in both branches so the next purchase starts from an empty slot.
        PendingPurchase = null;

        // Complete tells Unity IAP the purchase is finished, so it is not delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        PendingPurchase = null;

        if(p == PurchaseFailureReason.UserCancelled)
        {
            // Cancellation is reported as USER_CANCELED with an empty message. Every other failure
            // reason is reported as NO_INTERNET, with the reason text as the message.
            Singleton<APIManager>.Instance.FailAPIAction("shopPurchaseProduct", this, "", PurchaseFailedReason.USER_CANCELED);
        }
        else
        {
            Singleton<APIManager>.Instance.FailAPIAction("shopPurchaseProduct", this, p.ToString(), PurchaseFailedReason.NO_INTERNET);
        }
    }
    #endregion

    private void PurchaseProduct(ShopProduct shopProduct)
    {
        PrivilioDebug.Log("PurchaseProduct " + shopProduct.id);

        // Set before InitiatePurchase because the store answers through ProcessPurchase or
        // OnPurchaseFailed, which read and clear it. Starting a second purchase before the first
        // resolves replaces it. controller is null until OnInitialized runs, so calling earlier
        // throws NullReferenceException.
        PendingPurchase = shopProduct;

        controller.InitiatePurchase(shopProduct.id);
    }

    private ShopProduct PendingPurchase {

        get {
            return _pendingPurchase;
        }

        set {
            _pendingPurchase = value;
        }
    }
}
