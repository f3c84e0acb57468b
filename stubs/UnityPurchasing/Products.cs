// Stand-in for Unity IAP: products, their definitions and store metadata, and the purchase result types.
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; }
    }

    // What the store catalogue tells about a product.
    public class ProductMetadata
    {
        internal ProductMetadata(string priceString, string description)
        {
            localizedPriceString = priceString;
            localizedDescription = description;
        }

        public string localizedPriceString { get; }

        public string localizedDescription { get; }
    }

    public class Product
    {
        internal Product(string id, ProductMetadata metadata)
        {
            definition = new ProductDefinition(id);
            this.metadata = metadata ?? new ProductMetadata(string.Empty, string.Empty);
            availableToPurchase = metadata != null;
        }

        public ProductDefinition definition { get; }

        public ProductMetadata metadata { get; }

        // False when the store catalogue does not list the product.
        public bool availableToPurchase { get; }
    }

    public class ProductCollection
    {
        private readonly Product[] all;

        internal ProductCollection(Product[] products)
        {
            all = products;
        }

        // The product with that id, or null.
        public Product WithID(string id)
        {
            return System.Array.Find(all, product => product.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }
}
