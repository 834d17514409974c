// Stand-in for Unity IAP (UnityEngine.Purchasing): initialises at once with the products asked for (price
// strings "$0.99", "$1.99", ... in the order added) and answers every purchase unpaid through
// OnPurchaseFailed. UnityPurchasing.Answer decides; its default never pays. Only a test may set another
// answer: then a paid purchase reaches ProcessPurchase with a receipt this store issued.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public interface IStoreAnswer
    {
        bool Pay(string productId);
    }

    class Unpaid : IStoreAnswer
    {
        public bool Pay(string productId) { return false; }
    }

    public static class UnityPurchasing
    {
        public static IStoreAnswer Answer = new Unpaid();

        // the receipts this store issued
        internal static readonly Dictionary<string, Security.IPurchaseReceipt> Issued = new Dictionary<string, Security.IPurchaseReceipt>();

        /// <summary>
        /// OnInitializeFailed is never called here, while Unity IAP calls it when the store cannot
        /// initialise.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore store = new StandInStore(listener, builder.products);
            listener.OnInitialized(store, store);
        }
    }

    class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;

        public StandInStore(IStoreListener listener, List<Product> products)
        {
            this.listener = listener;
            this.products = new ProductCollection(products);
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product)
        {
            if (!UnityPurchasing.Answer.Pay(product.definition.id))
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            string transaction = Guid.NewGuid().ToString("N");
            string receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + transaction + "\",\"Payload\":\"" + product.definition.id + "\"}";
            UnityPurchasing.Issued[receipt] = new Security.StandInReceipt { productID = product.definition.id, purchaseDate = DateTime.UtcNow, transactionID = transaction };
            product.receipt = receipt;
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        /// <summary>
        /// Empty here; in Unity IAP this finishes a purchase that ProcessPurchase left pending.
        /// </summary>
        public void ConfirmPendingPurchase(Product product) { }

        /// <summary>
        /// Every extension type is answered with this store, so asking for one it does not
        /// implement throws InvalidCastException, where Unity IAP returns an extension object.
        /// </summary>
        public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

        // Nothing was bought here before, so nothing is restored.
        public void RestoreTransactions(Action<bool> callback) { callback(false); }
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The product type and store IDs are ignored here, unlike Unity IAP.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new Product(new ProductDefinition(id), new ProductMetadata("$" + products.Count + ".99")));
            return this;
        }
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly List<KeyValuePair<string, string>> ids = new List<KeyValuePair<string, string>>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) ids.Add(new KeyValuePair<string, string>(store, id));
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ids.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public enum ProductType { Consumable }

    public enum PurchaseFailureReason { PaymentDeclined }

    public enum InitializationFailureReason { PurchasingUnavailable }

    public enum PurchaseProcessingResult { Complete }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        /// <summary>
        /// Always true here; Unity IAP takes it from the store.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public string receipt { get; internal set; }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id) { this.id = id; }

        public string id { get; }
        /// <summary>
        /// The plain id here, as the store IDs are not kept; Unity IAP gives the store's own id.
        /// </summary>
        public string storeSpecificId { get { return id; } }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(string localizedPriceString) { this.localizedPriceString = localizedPriceString; }

        public string localizedPriceString { get; }
    }

    public class ProductCollection
    {
        readonly List<Product> all;

        internal ProductCollection(List<Product> all) { this.all = all; }

        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

        public Product purchasedProduct { get; }
    }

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
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }
}
