// Stand-in for the store (Unity Purchasing). Initializing reports every product available, at the
// price a test set (empty otherwise). Every purchase is answered unpaid, unless a test's own call
// set StandInStore.paying; then the listener's ProcessPurchase gets the product.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending,
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined,
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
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

    public sealed class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public sealed class IDs : IEnumerable
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
            {
                ids[store] = id;
            }
        }

        internal string For(string store, string fallback)
        {
            return ids.TryGetValue(store, out string id) ? id : fallback;
        }

        public IEnumerator GetEnumerator()
        {
            return ids.GetEnumerator();
        }
    }

    public sealed class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // Only the Google Play id is kept, or the product id when none is given; Unity uses
            // the id for the store it runs on.
            products.Add(new Product(new ProductDefinition(id, storeIDs.For(GooglePlay.Name, id))));
            return this;
        }
    }

    public sealed class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }

        public string id { get; }
        public string storeSpecificId { get; }
    }

    public sealed class ProductMetadata
    {
        internal ProductMetadata(string price)
        {
            localizedPriceString = price;
        }

        public string localizedPriceString { get; }
    }

    public sealed class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; }
        public bool availableToPurchase { get { return true; } }
        public ProductMetadata metadata
        {
            get { return new ProductMetadata(StandInStore.prices.TryGetValue(definition.id, out string p) ? p : string.Empty); }
        }
    }

    public sealed class ProductCollection
    {
        readonly List<Product> all;

        internal ProductCollection(List<Product> all)
        {
            this.all = all;
        }

        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public sealed class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }

        public Product purchasedProduct { get; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore store = new StandInStore(listener, new ProductCollection(builder.products));
            // The listener is told at once, inside Initialize; Unity answers later,
            // asynchronously.
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>The store's side. It answers unpaid; only a test sets paying or prices.</summary>
    public sealed class StandInStore : IStoreController, IExtensionProvider
    {
        public static bool paying;
        public static readonly Dictionary<string, string> prices = new Dictionary<string, string>();

        readonly IStoreListener listener;

        internal StandInStore(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product)
        {
            if (paying)
            {
                // The returned result is ignored, so Pending changes nothing; Unity keeps a
                // pending purchase until it is confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return default(T);
        }
    }
}
