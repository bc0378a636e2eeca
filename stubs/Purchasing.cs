// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service: a local store that prices its
// products from its own list and answers every purchase unpaid unless a test's own call sets Pays.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PaymentDeclined }

    public class Product
    {
        public string id;
        public ProductType type;
        public string localizedPriceString;
    }

    public interface IStoreListener
    {
        void OnInitialized(StoreController controller);
        PurchaseProcessingResult ProcessPurchase(Product product);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class StoreController
    {
        readonly IStoreListener listener;
        readonly List<Product> products;

        internal StoreController(IStoreListener listener, List<Product> products)
        {
            this.listener = listener;
            this.products = products;
        }

        public Product WithID(string id) => products.Find(p => p.id == id);

        public void InitiatePurchase(string id)
        {
            Product product = WithID(id);
            Console.WriteLine($"store: purchase of {id} {(UnityPurchasing.Pays ? "paid" : "unpaid")}");
            if (UnityPurchasing.Pays) listener.ProcessPurchase(product);
            else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }
    }

    public static class UnityPurchasing
    {
        // The store's own price list: one price tier per product, in the order they are given.
        static readonly decimal[] Prices = { 0.99m, 2.99m, 8.99m, 16.99m, 44.99m };

        // Visible to the tests alone: no setting, command or example can make the store pay.
        internal static bool Pays;

        public static void Initialize(IStoreListener listener, ProductType type, params string[] ids)
        {
            var products = ids.Select((id, i) => new Product
            {
                id = id,
                type = type,
                localizedPriceString = Prices[i].ToString("C", CultureInfo.CurrentCulture)
            }).ToList();
            listener.OnInitialized(new StoreController(listener, products));
        }
    }
}
