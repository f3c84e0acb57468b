// Stand-in for Unity IAP: products, their definitions and store metadata, and the purchase result types.
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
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

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    /// <summary>
    /// What the game declared: the product id and type.
    /// </summary>
    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; private set; }

        public ProductType type { get; private set; }
    }

    /// <summary>
    /// What the store tells about a product (from the store catalogue).
    /// </summary>
    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
        }

        public string localizedPriceString { get; private set; }

        public string localizedTitle { get; private set; }

        public string localizedDescription { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.availableToPurchase = availableToPurchase;
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        /// <summary>
        /// False when the store catalogue does not list the product.
        /// </summary>
        public bool availableToPurchase { get; private set; }

        /// <summary>
        /// True once bought in this session (only ever through the test hook).
        /// </summary>
        public bool hasReceipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] products)
        {
            all = products;
        }

        public Product[] all { get; private set; }

        /// <summary>
        /// The product with that id, or null.
        /// </summary>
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
