// Stand-in for Unity IAP (UnityEngine.Purchasing). The store answers UNPAID: initialization succeeds with
// the configured products, but every purchase fails with PaymentDeclined, unless a test has set
// StandInStore.NextPurchaseSucceeds. Callbacks arrive on the next frame, as the real store's do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable = 0,
        NonConsumable = 1
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable = 1
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable = 2,
        PaymentDeclined = 5
    }

    public enum PurchaseProcessingResult
    {
        Complete = 0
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
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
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
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            // The module is ignored: every configuration here ends at StandInStore. In Unity the
            // module decides which store is used.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (!definitions.Any(d => d.id == id))
            {
                definitions.Add(new ProductDefinition(id, type));
            }
            return this;
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            storeSpecificId = id;
            this.type = type;
        }

        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(decimal price)
        {
            localizedPrice = price;
            // The price string and currency are fixed to US dollars here. The real store reports
            // prices in the player's local currency.
            localizedPriceString = "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
            isoCurrencyCode = "USD";
        }

        public string localizedPriceString { get; }
        public decimal localizedPrice { get; }
        public string isoCurrencyCode { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase
        {
            // Always true here. In Unity this reflects what the store reports for the product.
            get { return true; }
        }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        readonly Product[] products;

        internal ProductCollection(Product[] products)
        {
            this.products = products;
        }

        public Product[] all
        {
            get { return products; }
        }

        public Product WithID(string id)
        {
            return products.FirstOrDefault(p => p.definition.id == id);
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

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Product[] products = builder.definitions
                .Select(d => new Product(d, new ProductMetadata(StandInStore.PriceOf(d.id))))
                .ToArray();
            NextFrame.Run(() =>
            {
                if (products.Length == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                }
                else
                {
                    listener.OnInitialized(new StandInStore(listener, products), new StandInStore.Extensions());
                }
            });
        }
    }

    // The local store behind UnityPurchasing. Test-facing statics: NextPurchaseSucceeds lets the next
    // purchase go through once (then it clears), Prices sets a product's price (default 0.99). Both are
    // cleared by Engine.Reset.
    public class StandInStore : IStoreController
    {
        public static bool NextPurchaseSucceeds;
        public static readonly Dictionary<string, decimal> Prices = new Dictionary<string, decimal>();

        static StandInStore()
        {
            Engine.Resetting += () =>
            {
                NextPurchaseSucceeds = false;
                Prices.Clear();
            };
        }

        // The store signs its receipts like Google Play does; GooglePlayTangle hands out the public
        // half, so CrossPlatformValidator checks them for real. The key pair exists for this run only.
        internal static readonly RSA SigningKey = RSA.Create(2048);

        readonly IStoreListener listener;
        readonly ProductCollection collection;

        internal StandInStore(IStoreListener listener, Product[] products)
        {
            this.listener = listener;
            collection = new ProductCollection(products);
        }

        internal class Extensions : IExtensionProvider
        {
        }

        internal static decimal PriceOf(string id)
        {
            decimal price;
            return Prices.TryGetValue(id, out price) ? price : 0.99m;
        }

        public ProductCollection products
        {
            get { return collection; }
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null || !collection.all.Contains(product))
            {
                NextFrame.Run(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
                return;
            }
            if (!NextPurchaseSucceeds)
            {
                NextFrame.Run(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
                return;
            }
            NextPurchaseSucceeds = false;
            string orderId = "GPA." + Guid.NewGuid().ToString("N").Substring(0, 20);
            product.transactionID = orderId;
            product.receipt = SignedReceipt(product, orderId);
            NextFrame.Run(() => listener.ProcessPurchase(new PurchaseEventArgs(product)));
        }

        // Unity IAP's Google Play receipt: {"Store","TransactionID","Payload"} where Payload holds the
        // purchase json and its signature.
        static string SignedReceipt(Product product, string orderId)
        {
            string json = JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                { "orderId", orderId },
                { "packageName", Application.identifier },
                { "productId", product.definition.storeSpecificId },
                { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
                { "purchaseState", 0 },
                { "purchaseToken", Guid.NewGuid().ToString("N") }
            });
            byte[] signature = SigningKey.SignData(Encoding.UTF8.GetBytes(json), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
            string payload = JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                { "json", json },
                { "signature", Convert.ToBase64String(signature) }
            });
            return JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                { "Store", "GooglePlay" },
                { "TransactionID", orderId },
                { "Payload", payload }
            });
        }
    }
}
