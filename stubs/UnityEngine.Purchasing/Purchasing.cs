// Stand-in for Unity IAP (UnityEngine.Purchasing, store not available here): a store that initializes with the products
// asked for and answers every purchase unpaid, unless a test sets UnityPurchasing.TestPurchasesPaid.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing {
    public enum ProductType { Consumable }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum PurchaseProcessingResult { Complete }

    public interface IPurchasingModule { }
    public interface IExtensionProvider { }

    public class StandardPurchasingModule : IPurchasingModule {
        public static StandardPurchasingModule Instance() {
            return new StandardPurchasingModule();
        }
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>> {
        private readonly List<KeyValuePair<string, string>> ids = new List<KeyValuePair<string, string>>();

        public void Add(string id, params string[] stores) {
            foreach (string store in stores) {
                ids.Add(new KeyValuePair<string, string>(store, id));
            }
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ids.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ProductDefinition {
        public ProductDefinition(string id) {
            this.id = id;
        }
        public string id { get; private set; }
    }

    public class Product {
        public Product(ProductDefinition definition) {
            this.definition = definition;
        }
        public ProductDefinition definition { get; private set; }
        /// <summary>
        /// Always true here; in Unity IAP this depends on what the store reports for the product.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
    }

    public class ProductCollection {
        private readonly List<Product> all = new List<Product>();

        public ProductCollection(IEnumerable<ProductDefinition> definitions) {
            foreach (ProductDefinition d in definitions) {
                all.Add(new Product(d));
            }
        }

        public Product WithID(string id) {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs {
        public PurchaseEventArgs(Product purchasedProduct) {
            this.purchasedProduct = purchasedProduct;
        }
        public Product purchasedProduct { get; private set; }
    }

    public class ConfigurationBuilder {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The product type and store IDs are ignored in this stub; only the id is kept.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs) {
            products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public interface IStoreListener {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public static class UnityPurchasing {
        // Tests only: when true, every purchase is paid (ProcessPurchase) instead of declined (OnPurchaseFailed).
        public static bool TestPurchasesPaid;

        /// <summary>
        /// OnInitialized runs before Initialize returns, and OnInitializeFailed is never called;
        /// the real Unity IAP initializes asynchronously with the store and can fail.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
            Store store = new Store(listener, new ProductCollection(builder.products));
            listener.OnInitialized(store, store);
        }

        private class Store : IStoreController, IExtensionProvider {
            private readonly IStoreListener listener;

            public Store(IStoreListener listener, ProductCollection products) {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            /// <summary>
            /// No store UI appears and the answer comes back at once; the real purchase goes
            /// through the platform store and its result arrives later.
            /// </summary>
            public void InitiatePurchase(Product product) {
                if (TestPurchasesPaid) {
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }
        }
    }
}
