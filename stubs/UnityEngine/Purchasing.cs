// Stand-in for Unity IAP (billing): the store sells the product ids it is initialised with; every purchase fails as unpaid unless a test calls UnityPurchasing.SetPaidForTests(true).
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Fakes a store in memory that answers initialisation and purchases synchronously through the
    /// listener, issuing and clearing made-up receipts, with the paid or declined outcome set by a
    /// static test switch.
    /// </summary>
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

        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider
    {
    }

    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(string localizedPriceString, string localizedTitle, string localizedDescription)
        {
            this.localizedPriceString = localizedPriceString;
            this.localizedTitle = localizedTitle;
            this.localizedDescription = localizedDescription;
        }

        public string localizedPriceString { get; }

        public string localizedTitle { get; }

        public string localizedDescription { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            // No real store to ask, so the id stands for the title and description.
            metadata = new ProductMetadata("-", definition.id, definition.id);
        }

        public ProductDefinition definition { get; }

        public ProductMetadata metadata { get; }

        /// <summary>
        /// Set by a paid purchase; cleared when the purchase is confirmed.
        /// </summary>
        public string receipt { get; internal set; }

        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
    }

    public class ProductCollection
    {
        readonly Product[] _all;

        internal ProductCollection(Product[] all)
        {
            _all = all;
        }

        public Product[] all => _all;

        /// <summary>
        /// Null when the id was not given at initialisation.
        /// </summary>
        public Product WithID(string id)
        {
            return Array.Find(_all, p => p.definition.id == id);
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

    public class StandardPurchasingModule
    {
        StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            // The type changes nothing here; a repeated id keeps its first definition, so WithID stays unambiguous.
            if (!Products.Exists(d => d.id == id))
            {
                Products.Add(new ProductDefinition(id));
            }
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static bool _paid;

        /// <summary>
        /// Test-only switch: while false (the default) every purchase is declined as unpaid.
        /// </summary>
        public static void SetPaidForTests(bool paid)
        {
            _paid = paid;
        }

        /// <summary>
        /// Answers the listener at once (synchronously).
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.Products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var controller = new StoreController(listener, builder.Products.ConvertAll(d => new Product(d)).ToArray());
            listener.OnInitialized(controller, controller);
        }

        internal static bool Paid => _paid;
    }

    class StoreController : IStoreController, IExtensionProvider
    {
        readonly IStoreListener _listener;

        internal StoreController(IStoreListener listener, Product[] products)
        {
            _listener = listener;
            this.products = new ProductCollection(products);
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId);
            if (product == null)
            {
                // The listener still gets an answer, so it does not wait forever for an unknown id.
                _listener.OnPurchaseFailed(new Product(new ProductDefinition(productId)), PurchaseFailureReason.ProductUnavailable);
                return;
            }
            // Without SetPaidForTests(true), every known product fails here as PaymentDeclined,
            // and no payment step is ever shown as a real store would.
            if (!UnityPurchasing.Paid)
            {
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            // The receipt is the id and a fresh GUID rather than the JSON receipt that Unity IAP
            // hands out.
            product.receipt = string.Format("{0}:{1}", productId, Guid.NewGuid());
            if (_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
            {
                product.receipt = null;
            }
        }

        public void ConfirmPendingPurchase(Product product)
        {
            if (product != null)
            {
                product.receipt = null;
            }
        }
    }
}
