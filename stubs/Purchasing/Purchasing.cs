// Stands in for Unity IAP (UnityEngine.Purchasing): a store that initialises with the products the game adds,
// priced from catalog.json, and answers every purchase unpaid unless a test calls StoreStandIn.PayNextPurchase().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Unity IAP also has NonConsumable and Subscription; this stub knows only Consumable.
    /// </summary>
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PaymentDeclined }
    /// <summary>
    /// Unlike Unity IAP's enum, this one is empty, and this stub never calls OnInitializeFailed.
    /// </summary>
    public enum InitializationFailureReason { }
    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public interface IPurchasingModule { }
    public interface IExtensionProvider { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> m_ids = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var s in stores) m_ids[s] = id; }
        internal string For(string store, string id) { return m_ids.TryGetValue(store, out var s) ? s : id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return m_ids.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // Only the Google Play id is kept. Unity IAP keeps each store's id and uses the one
            // for the store it runs on.
            m_products.Add(new ProductDefinition(id, storeIDs == null ? id : storeIDs.For(GooglePlay.Name, id), type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, decimal price, string currency) { localizedPriceString = priceString; localizedPrice = price; isoCurrencyCode = currency; }
        public string localizedPriceString { get; }
        public decimal localizedPrice { get; }
        public string isoCurrencyCode { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition d, ProductMetadata m, bool available) { definition = d; metadata = m; availableToPurchase = available; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; }
        public string receipt { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
    }

    public class ProductCollection
    {
        readonly Product[] m_all;
        internal ProductCollection(Product[] all) { m_all = all; }
        public Product WithID(string id) { return m_all.FirstOrDefault(p => p.definition.id == id); }
        public Product[] all { get { return m_all; } }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) { StoreStandIn.Initialize(listener, builder); }
    }

    /// <summary>
    /// The store's side. A paid purchase gets a receipt in Google Play's form, signed with this run's random key
    /// (the bytes GooglePlayTangle hands the validator), and stays pending until confirmed; a purchase left
    /// pending reaches ProcessPurchase again once the next Initialize has finished.
    /// </summary>
    public static class StoreStandIn
    {
        internal static readonly byte[] Key = RandomNumberGenerator.GetBytes(32);
        static readonly Dictionary<string, string> s_pending = new Dictionary<string, string>();
        static bool s_paid;
        static Func<string, string> s_alter;
        static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        static StoreStandIn() { Engine.Resetting += () => { s_pending.Clear(); s_paid = false; s_alter = null; }; }

        /// <summary>The next purchase is paid; alter, if given, tampers with its receipt on the way to the game.</summary>
        public static void PayNextPurchase(Func<string, string> alter = null) { s_paid = true; s_alter = alter; }

        /// <summary>Ids of the products whose paid purchase is not confirmed yet.</summary>
        public static ICollection<string> Pending { get { return s_pending.Keys; } }

        internal static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            using var cat = JsonDocument.Parse(typeof(StoreStandIn).Assembly.GetManifestResourceStream("catalog.json"));
            var currency = cat.RootElement.GetProperty("currency").GetString();
            var prices = cat.RootElement.GetProperty("prices");
            var products = builder.m_products.Select(d =>
            {
                bool known = prices.TryGetProperty(d.storeSpecificId, out var price);
                // Unity IAP takes localised price strings from the store. Here every known price
                // is written in dollars, whatever the catalog's currency.
                var m = known ? new ProductMetadata("$" + price.GetDecimal().ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), price.GetDecimal(), currency)
                              : new ProductMetadata(string.Empty, 0, currency);
                return new Product(d, m, known) { receipt = s_pending.TryGetValue(d.id, out var r) ? r : null };
            }).ToArray();
            Later(() =>
            {
                var controller = new Controller(listener, new ProductCollection(products));
                listener.OnInitialized(controller, new Extensions());
                foreach (var p in products.Where(p => p.hasReceipt))
                    controller.Process(p);
            });
        }

        static void Later(Action action)
        {
            var go = new GameObject("StoreStandIn");
            Object.DontDestroyOnLoad(go);
            go.AddComponent<Pump>().m_action = action;
        }

        static string Receipt(Product p)
        {
            var order = "GPA." + Guid.NewGuid().ToString("N");
            var json = JsonSerializer.Serialize(new Dictionary<string, object> { { "orderId", order }, { "packageName", Application.identifier },
                { "productId", p.definition.storeSpecificId }, { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
                { "purchaseState", 0 }, { "purchaseToken", Guid.NewGuid().ToString("N") } }, s_json);
            // Google Play signs with an RSA key. This stub signs with HMAC-SHA256 over the random
            // Key instead, and its validator checks the same way.
            var signature = Convert.ToBase64String(HMACSHA256.HashData(Key, Encoding.UTF8.GetBytes(json)));
            var payload = JsonSerializer.Serialize(new Dictionary<string, string> { { "json", json }, { "signature", signature } }, s_json);
            return JsonSerializer.Serialize(new Dictionary<string, string> { { "Store", GooglePlay.Name }, { "TransactionID", order }, { "Payload", payload } }, s_json);
        }

        class Pump : MonoBehaviour
        {
            internal Action m_action;
            void Update() { Destroy(gameObject); m_action(); }
        }

        class Extensions : IExtensionProvider { }

        class Controller : IStoreController
        {
            readonly IStoreListener m_listener;
            public Controller(IStoreListener listener, ProductCollection products) { m_listener = listener; this.products = products; }
            public ProductCollection products { get; }

            public void InitiatePurchase(Product p)
            {
                bool paid = s_paid;
                var alter = s_alter;
                s_paid = false;
                s_alter = null;
                Debug.Log("Store: purchase " + p.definition.id + (paid ? " paid" : " unpaid"));
                // Unity IAP runs the store's own purchase flow. Here the answer comes on the next
                // frame and is declined unless PayNextPurchase was called before.
                Later(() =>
                {
                    if (!paid)
                    {
                        m_listener.OnPurchaseFailed(p, PurchaseFailureReason.PaymentDeclined);
                        return;
                    }
                    var receipt = Receipt(p);
                    s_pending[p.definition.id] = p.receipt = alter == null ? receipt : alter(receipt);
                    Process(p);
                });
            }

            internal void Process(Product p)
            {
                if (m_listener.ProcessPurchase(new PurchaseEventArgs(p)) == PurchaseProcessingResult.Complete)
                    ConfirmPendingPurchase(p);
            }

            public void ConfirmPendingPurchase(Product p)
            {
                if (s_pending.Remove(p.definition.id))
                    Debug.Log("Store: purchase closed " + p.definition.id);
            }
        }
    }
}
