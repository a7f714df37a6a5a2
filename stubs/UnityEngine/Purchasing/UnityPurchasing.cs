// Stand-in for Unity IAP (UnityEngine.Purchasing): no store here; it initialises with the configured products and answers every purchase as not paid (PaymentDeclined), unless a test sets StandardPurchasingModule.TestAnswersPaid.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public interface IPurchasingModule
    {
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product i, PurchaseFailureReason p);

        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public enum ProductType
    {
        Consumable
    }

    // src names only the type; this stand-in never fails to initialise.
    public enum InitializationFailureReason
    {
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static StandardPurchasingModule instance = new StandardPurchasingModule();

        /// <summary>
        /// Stand-in only, for tests: when true, a purchase answers paid with a Google Play style
        /// receipt made here. Off by default: every purchase is declined.
        /// </summary>
        public static bool TestAnswersPaid;

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal List<ProductDefinition> definitions = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // The modules are ignored, so every builder here is alike; in Unity IAP they decide
            // which store is used.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public abstract class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = new List<Product>();
            foreach (ProductDefinition definition in builder.definitions)
            {
                products.Add(new Product(definition));
            }
            StoreController controller = new StoreController(listener, new ProductCollection(products));
            // Called before Initialize returns; Unity IAP answers later, once the store has
            // replied.
            listener.OnInitialized(controller, controller);
        }
    }

    internal class StoreController : IStoreController, IExtensionProvider
    {
        IStoreListener listener;

        internal StoreController(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            if (!StandardPurchasingModule.TestAnswersPaid)
            {
                Debug.Log("InitiatePurchase " + product.definition.id + ": no store here, not paid");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }

            string orderId = "TEST." + Guid.NewGuid().ToString("N");
            string purchaseData = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "orderId", orderId },
                { "productId", product.definition.storeSpecificId },
                { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
                { "purchaseState", 0 },
                { "purchaseToken", Guid.NewGuid().ToString("N") },
            });
            string skuDetails = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "productId", product.definition.storeSpecificId },
                { "type", "inapp" },
            });
            string payload = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "json", purchaseData },
                { "signature", string.Empty },
                { "skuDetails", skuDetails },
            });
            product.transactionID = orderId;
            product.receipt = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "Store", "GooglePlay" },
                { "TransactionID", orderId },
                { "Payload", payload },
            });
            // Runs before InitiatePurchase returns, and the result is ignored, so Pending ends the
            // purchase here; Unity IAP delivers a pending purchase again on a later start.
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = id;
            this.type = type;
        }

        public string id { get; private set; }

        public string storeSpecificId { get; private set; }

        public ProductType type { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            this.availableToPurchase = true;
        }

        public ProductDefinition definition { get; private set; }

        public bool availableToPurchase { get; private set; }

        public string receipt { get; internal set; }

        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        List<Product> all;

        internal ProductCollection(List<Product> products)
        {
            all = products;
        }

        public Product WithID(string id)
        {
            foreach (Product product in all)
            {
                if (product.definition.id == id)
                {
                    return product;
                }
            }
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }
}
