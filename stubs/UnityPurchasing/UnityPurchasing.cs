// Stand-in for Unity IAP: a billing stand-in; it knows the catalogue's products, every purchase comes back unpaid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    // The product ids the game declares before initialising.
    public class ConfigurationBuilder
    {
        internal readonly List<string> Products = new List<string>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The product type is ignored here, while Unity IAP keeps it in the product's definition.
        /// </summary>
        public void AddProduct(string id, ProductType type)
        {
            Products.Remove(id);
            Products.Add(id);
        }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public static class UnityPurchasing
    {
        internal static bool approveNextPurchase;

        // Calls listener.OnInitialized at once; OnInitializeFailed when the catalogue lists none of the products.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Dictionary<string, ProductMetadata> catalogue = ReadCatalogue();
            Product[] products = builder.Products.ConvertAll(id => new Product(id, catalogue.GetValueOrDefault(id))).ToArray();
            if (!Array.Exists(products, product => product.availableToPurchase))
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }

            Store store = new Store(listener, new ProductCollection(products));
            listener.OnInitialized(store, store);
        }

        // Test hook (the game never calls it): the next purchase is paid, the only way a purchase succeeds.
        public static void ApproveNextPurchaseForTests()
        {
            approveNextPurchase = true;
        }

        private static Dictionary<string, ProductMetadata> ReadCatalogue()
        {
            Dictionary<string, ProductMetadata> catalogue = new Dictionary<string, ProductMetadata>();
            string path = Path.Combine(AppContext.BaseDirectory, "UnityPurchasing", "catalog.json");
            if (!File.Exists(path))
            {
                Debug.LogError("Store catalogue not found: " + path);
                return catalogue;
            }

            var entries = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path));
            foreach (KeyValuePair<string, Dictionary<string, string>> entry in entries)
            {
                catalogue[entry.Key] = new ProductMetadata(entry.Value.GetValueOrDefault("price", string.Empty),
                    entry.Value.GetValueOrDefault("description", string.Empty));
            }

            return catalogue;
        }
    }

    internal class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private readonly IStoreListener listener;

        public Store(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; }

        // Unpaid (PaymentDeclined) unless a test approved this purchase.
        public void InitiatePurchase(Product product)
        {
            if (!product.availableToPurchase)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
            }
            else if (!UnityPurchasing.approveNextPurchase)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
            else
            {
                UnityPurchasing.approveNextPurchase = false;
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }

        public T GetExtension<T>()
        {
            return this is T extension ? extension : default(T);
        }

        // Nothing was ever bought with money: the restore succeeds and restores nothing.
        public void RestoreTransactions(Action<bool> callback)
        {
            callback(true);
        }
    }
}
