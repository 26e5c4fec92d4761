// Stand-in for Unity IAP (UnityEngine.Purchasing and .Security): a local store that serves the configured products, answers every purchase unpaid, and whose receipt validator always refuses.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public interface IPurchasingModule
    {
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    /// <summary>Store-specific product ids: Add(id, stores) maps each named store to id.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
            {
                byStore[store] = id;
            }
        }

        internal string ForStore(string store)
        {
            string id;
            return byStore.TryGetValue(store, out id) ? id : null;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return byStore.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            return AddProduct(id, type, null);
        }

        /// <summary>The store-specific id is the one given for Google Play (the store this stand-in plays), else the id itself. A repeated id is ignored.</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            if (definitions.Exists(d => d.id == id))
            {
                return this;
            }
            string storeId = storeIDs == null ? null : storeIDs.ForStore(GooglePlay.Name);
            definitions.Add(new ProductDefinition(id, string.IsNullOrEmpty(storeId) ? id : storeId));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }

        public ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }

        public ProductMetadata(string localizedPriceString)
        {
            this.localizedPriceString = localizedPriceString;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; internal set; }

        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> list;

        internal ProductCollection(List<Product> list)
        {
            this.list = list;
        }

        /// <summary>Looks a product up by its general id, then by its store-specific id; null when neither matches.</summary>
        public Product WithID(string id)
        {
            Product p = list.Find(x => x.definition.id == id);
            return p ?? list.Find(x => x.definition.storeSpecificId == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    /// <summary>
    /// Initialize answers synchronously. Each product is served at the price the store's catalogue
    /// holds for its store-specific id; one the catalogue lacks is served unavailable, with no price.
    /// </summary>
    public static class UnityPurchasing
    {
        /// <summary>The store's catalogue: the game's products and their prices in US dollars.</summary>
        private static readonly Dictionary<string, string> catalogue = new Dictionary<string, string>
        {
            { "gold_1dollar", "$0.99" },
            { "gold_2dollar", "$1.99" },
            { "gold_5dollar", "$4.99" },
            { "gold_10dollar", "$9.99" },
            { "gold_20dollar", "$19.99" },
            { "gold_50dollar", "$49.99" },
            { "gold_5dollar_saleoff", "$4.99" },
            { "gold_10dollar_saleoff", "$9.99" }
        };

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (listener == null)
            {
                throw new ArgumentNullException("listener");
            }
            if (builder == null)
            {
                throw new ArgumentNullException("builder");
            }
            if (builder.definitions.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var products = new List<Product>();
            foreach (ProductDefinition definition in builder.definitions)
            {
                string price;
                bool served = catalogue.TryGetValue(definition.storeSpecificId, out price);
                products.Add(new Product(definition, new ProductMetadata(served ? price : "")) { availableToPurchase = served });
            }
            var store = new LocalStore(listener, new ProductCollection(products));
            listener.OnInitialized(store, store);
        }

        private class LocalStore : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener listener;

            public ProductCollection products { get; private set; }

            public LocalStore(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            /// <summary>Answers unpaid (PaymentDeclined) unless a test set Stubs.FakeStore.PayNextPurchase.</summary>
            public void InitiatePurchase(Product product)
            {
                if (product == null || !product.availableToPurchase)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (!global::Stubs.FakeStore.PayNextPurchase)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                global::Stubs.FakeStore.PayNextPurchase = false;
                string transactionId = Guid.NewGuid().ToString("N");
                product.receipt = "{\"Store\":\"" + GooglePlay.Name + "\",\"TransactionID\":\"" + transactionId
                    + "\",\"ProductID\":\"" + product.definition.storeSpecificId + "\",\"Payload\":\"\"}";
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T ext ? ext : default(T);
            }

            /// <summary>Nothing is kept between sessions, so the restore succeeds with nothing to deliver.</summary>
            public void RestoreTransactions(Action<bool> callback)
            {
                if (callback != null)
                {
                    callback(true);
                }
            }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException()
        {
        }

        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    /// <summary>Holds no key.</summary>
    public static class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    /// <summary>Holds no key.</summary>
    public static class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    /// <summary>Always refuses: the stand-in has no store key to check a receipt against.</summary>
    public class CrossPlatformValidator
    {
        private readonly string appBundleId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            this.appBundleId = appBundleId;
        }

        public IPurchaseReceipt[] Validate(string receipt)
        {
            throw new IAPSecurityException("Receipt refused for " + appBundleId + ": no store key to validate against");
        }
    }
}

namespace Stubs
{
    /// <summary>Test hook: set PayNextPurchase to make the next InitiatePurchase pay (it is cleared by that purchase).</summary>
    public static class FakeStore
    {
        public static bool PayNextPurchase;
    }
}
