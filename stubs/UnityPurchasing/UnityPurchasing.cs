// Stand-in for Unity IAP: a billing stand-in; it knows the catalogue's products, every purchase comes back unpaid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    /// <summary>
    /// The products the game declares before initialising.
    /// </summary>
    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.RemoveAll(p => p.id == id);
            Products.Add(new ProductDefinition(id, type));
            return this;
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
        void InitiatePurchase(string productId);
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

    public static class UnityPurchasing
    {
        private static bool approveNextPurchase;

        /// <summary>
        /// Reads the store catalogue and calls listener.OnInitialized at once (OnInitializeFailed when the
        /// catalogue lists none of the declared products).
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Dictionary<string, ProductMetadata> catalogue = ReadCatalogue();
            List<Product> products = new List<Product>();
            bool anyAvailable = false;
            foreach (ProductDefinition definition in builder.Products)
            {
                ProductMetadata metadata;
                bool listed = catalogue.TryGetValue(definition.id, out metadata);
                products.Add(new Product(definition, listed ? metadata : new ProductMetadata(string.Empty, string.Empty, string.Empty), listed));
                anyAvailable |= listed;
            }

            if (!anyAvailable)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }

            Store store = new Store(listener, new ProductCollection(products.ToArray()));
            listener.OnInitialized(store, store);
        }

        /// <summary>
        /// Test hook, for tests only (the game never calls it): the next purchase is paid and goes to
        /// ProcessPurchase instead of failing. This is the only way a purchase can succeed.
        /// </summary>
        public static void ApproveNextPurchaseForTests()
        {
            approveNextPurchase = true;
        }

        internal static bool TakeApproval()
        {
            bool approved = approveNextPurchase;
            approveNextPurchase = false;
            return approved;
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

            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
            {
                foreach (JsonProperty entry in document.RootElement.EnumerateObject())
                {
                    catalogue[entry.Name] = new ProductMetadata(Read(entry.Value, "price"), Read(entry.Value, "title"),
                        Read(entry.Value, "description"));
                }
            }

            return catalogue;
        }

        private static string Read(JsonElement entry, string name)
        {
            JsonElement value;
            return entry.TryGetProperty(name, out value) ? value.GetString() : string.Empty;
        }
    }

    /// <summary>
    /// The store behind the controller and its extensions.
    /// </summary>
    internal class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private readonly IStoreListener listener;

        public Store(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; private set; }

        /// <summary>
        /// Unpaid: OnPurchaseFailed(PaymentDeclined), unless a test approved this purchase.
        /// </summary>
        public void InitiatePurchase(Product product)
        {
            if (product == null)
            {
                Debug.LogWarning("Trying to purchase a null product");
                return;
            }

            if (!product.availableToPurchase)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }

            if (!UnityPurchasing.TakeApproval())
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }

            product.hasReceipt = true;
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId);
            if (product == null)
            {
                Debug.LogWarning("Unable to purchase unknown product with id: " + productId);
                return;
            }

            InitiatePurchase(product);
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T ? (T)(object)this : default(T);
        }

        /// <summary>
        /// Nothing was ever bought with money: the restore succeeds and restores nothing.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            if (callback != null)
            {
                callback(true);
            }
        }
    }
}
