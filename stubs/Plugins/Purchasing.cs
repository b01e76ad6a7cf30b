// Stand-in for Unity IAP (UnityEngine.Purchasing), the billing service: there is no store here.
// API (what InAppManager uses):
//   var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
//   builder.AddProduct("id", ProductType.Consumable);
//   UnityPurchasing.Initialize(listener, builder);   // calls listener.OnInitialized(controller, extensions) at once
//   controller.products.WithID("id")                 // null for an id that was not added
//       .metadata.localizedPriceString               // the store's price from prices.json beside it, e.g. "$4.99"
//   controller.InitiatePurchase("id")                // at once: listener.OnPurchaseFailed(product, PaymentDeclined)
// Every purchase ends unpaid; an unknown id fails with ProductUnavailable.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Imitates Unity IAP with no store behind it, so no purchase ever reaches ProcessPurchase and
    /// Product.receipt stays null, and the modules given to ConfigurationBuilder.Instance are
    /// ignored; the real Unity IAP answers Initialize and purchases later, through the store.
    /// </summary>
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public class ProductMetadata
    {
        static readonly Dictionary<string, string> Prices = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(
            System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "prices.json")));
        readonly string id;
        internal ProductMetadata(string id) { this.id = id; }
        /// <summary>
        /// The price is read from prices.json beside the program once, when the class is first
        /// used, and an id missing from that file gives an empty string, where Unity IAP takes the
        /// price from the store.
        /// </summary>
        public string localizedPriceString => Prices.TryGetValue(id, out var p) ? p : "";
    }
    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
        public string id { get; }
        public ProductType type { get; }
    }
    public class Product
    {
        internal Product(ProductDefinition d) { definition = d; metadata = new ProductMetadata(d.id); }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public string receipt { get; }
    }
    public class ProductCollection
    {
        internal ProductCollection(IEnumerable<Product> p) { all = p.ToArray(); }
        public Product[] all { get; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }
    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
        public Product purchasedProduct { get; }
    }

    public interface IExtensionProvider { }
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IPurchasingModule { }
    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }
    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (products.All(p => p.id != id)) products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0) { listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable); return; }
            listener.OnInitialized(new Store(listener, builder.products), new Extensions());
        }
        sealed class Extensions : IExtensionProvider { }
        sealed class Store : IStoreController
        {
            readonly IStoreListener listener;
            public Store(IStoreListener l, IEnumerable<ProductDefinition> defs) { listener = l; products = new ProductCollection(defs.Select(d => new Product(d))); }
            public ProductCollection products { get; }
            public void InitiatePurchase(string productId)
            {
                var p = products.WithID(productId);
                // An unknown id gets a fresh Consumable Product built only to carry the failure,
                // so it is not one of products.all.
                if (p == null) { listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable)), PurchaseFailureReason.ProductUnavailable); return; }
                InitiatePurchase(p);
            }
            public void InitiatePurchase(Product product)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
