// Stand-in for Unity IAP's legacy IStoreListener API: a billing service that always answers unpaid
// (only tests may switch it to paid with UnityPurchasing.PaymentsAccepted).
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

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

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The modules are ignored here, while Unity IAP chooses its store from them.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }

        public ProductDefinition(string id)
        {
            this.id = id;
            storeSpecificId = id;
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
        public bool availableToPurchase { get; private set; }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            // No store answers here, so there is no price to show.
            metadata = new ProductMetadata("-");
            availableToPurchase = true;
        }
    }

    public class ProductCollection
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

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public static class UnityPurchasing
    {
        // False: every purchase is declined. Only tests set it true, to take the paid path.
        public static bool PaymentsAccepted;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = builder.products.ConvertAll(d => new Product(d));
            // OnInitialized is called at once, before Initialize returns, while in Unity IAP it
            // comes later, after the store answers.
            listener.OnInitialized(new StoreController(listener, new ProductCollection(products)), new ExtensionProvider());
        }

        class ExtensionProvider : IExtensionProvider
        {
        }

        class StoreController : IStoreController
        {
            readonly IStoreListener listener;

            public ProductCollection products { get; private set; }

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public void InitiatePurchase(Product product)
            {
                if (PaymentsAccepted)
                {
                    // The result of ProcessPurchase is ignored here, while in Unity IAP a Pending
                    // result keeps the purchase open until it is confirmed.
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }
        }
    }
}
