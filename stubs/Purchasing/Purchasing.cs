// Stand-in for Unity IAP (UnityEngine.Purchasing): initialises with the products asked for; every purchase ends unpaid unless a test turns PurchasingStandIn.PurchasesSucceed on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    /// <summary>Test-only switches and records of the IAP stand-in.</summary>
    public static class PurchasingStandIn
    {
        /// <summary>Off by default: every purchase fails, purchasing being unavailable (no store here). Only a test's own call turns it on.</summary>
        public static bool PurchasesSucceed;
        /// <summary>Product ids of every purchase started, oldest first.</summary>
        public static readonly List<string> StartedPurchases = new List<string>();
    }

    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, UserCancelled, Unknown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider { }

    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return s_Instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();

        /// <summary>
        /// The module argument is ignored here. In Unity IAP, the modules passed in decide which
        /// stores the builder configures.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (!m_Products.Any(p => p.id == id)) m_Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
        public string id { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        public decimal localizedPrice { get; internal set; }
        public string localizedPriceString { get; internal set; } = "";
        public string isoCurrencyCode { get; internal set; } = "";
    }

    public class Product
    {
        // No store here: the metadata Unity IAP's own fake store reports off-device.
        internal Product(ProductDefinition definition) { this.definition = definition; metadata = new ProductMetadata { localizedPrice = 0.01m, localizedPriceString = "$0.01", isoCurrencyCode = "USD" }; }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool hasReceipt { get { return receipt != null; } }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] products) { all = products; }
        public Product[] all { get; private set; }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; private set; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StoreController(listener, builder.m_Products.Select(d => new Product(d)).ToArray());
            Debug.Log("UnityPurchasing stand-in: initialising with " + controller.products.all.Length + " products");
            Later.Run(() => listener.OnInitialized(controller, controller));
        }

        class StoreController : IStoreController, IExtensionProvider
        {
            readonly IStoreListener m_Listener;

            public StoreController(IStoreListener listener, Product[] products) { m_Listener = listener; this.products = new ProductCollection(products); }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(string productId)
            {
                Product product = products.all.FirstOrDefault(p => p.definition.id == productId);
                PurchasingStandIn.StartedPurchases.Add(productId);
                bool pays = PurchasingStandIn.PurchasesSucceed && product != null;
                Debug.Log("UnityPurchasing stand-in: purchase of " + productId + (pays ? " paid (test switch)" : " not paid"));
                if (product == null) { Later.Run(() => m_Listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable)); return; }
                Later.Run(() =>
                {
                    if (!pays) { m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable); return; }
                    // Only a transaction id is set here, so the receipt stays null and hasReceipt
                    // is false even inside ProcessPurchase. A real store purchase carries a
                    // receipt.
                    product.transactionID = Guid.NewGuid().ToString("N");
                    // The result is only logged. A Pending result is neither kept nor replayed
                    // here, whereas Unity IAP hands a pending product to ProcessPurchase again on
                    // a later initialisation until the purchase is confirmed.
                    PurchaseProcessingResult r = m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
                    Debug.Log("UnityPurchasing stand-in: " + productId + " processed: " + r);
                });
            }
        }
    }

    public static class MiniJsonExtensions
    {
        /// <summary>Parses a JSON object into dictionaries, lists, strings, longs, doubles and bools; null if it is not one.</summary>
        public static Dictionary<string, object> HashtableFromJson(this string json)
        {
            try { using (JsonDocument doc = JsonDocument.Parse(json)) return ToObject(doc.RootElement) as Dictionary<string, object>; }
            catch (JsonException) { return null; }
        }

        static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => ToObject(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(ToObject).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
