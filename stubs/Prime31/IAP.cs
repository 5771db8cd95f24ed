// Stand-in for Prime31's billing plugin (Prime31.IAP, GoogleIABManager, GooglePurchase, IAPProduct, Utils): answers unpaid, nothing is owned and each purchase fails unless a test calls IAP.TestSetPurchaseSucceeds(true).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Prime31
{
    public class GooglePurchase
    {
        public enum GooglePurchaseState { Purchased, Canceled, Refunded }

        public string packageName;
        public string orderId;
        public string productId;
        public string developerPayload;
        public string type;
        public long purchaseTime;
        public GooglePurchaseState purchaseState;
        public string purchaseToken;
        public string signature;
        public string originalJson;

        public override string ToString() { return "GooglePurchase " + productId + " " + purchaseState; }
    }

    public class IAPProduct
    {
        public string productId;
        public string title;
        public string price;
        public string currencyCode;

        public override string ToString() { return "IAPProduct " + productId + " " + price + " " + currencyCode; }
    }

    public static class GoogleIABManager
    {
        public static event Action<GooglePurchase> purchaseSucceededEvent;

        internal static void RaisePurchaseSucceeded(GooglePurchase purchase) { purchaseSucceededEvent?.Invoke(purchase); }
    }

    public static class IAP
    {
        static bool purchaseSucceeds;

        public static List<GooglePurchase> androidPurchasedItems = new List<GooglePurchase>();

        // Test hook: only a test's own call makes the following purchases succeed (false again restores the unpaid answers).
        public static void TestSetPurchaseSucceeds(bool succeeds)
        {
            purchaseSucceeds = succeeds;
            if (!succeeds) androidPurchasedItems.Clear();
        }

        /// <summary>
        /// The key is ignored and no billing service is started.
        /// </summary>
        public static void init(string androidPublicKey)
        {
            Console.WriteLine("IAP: init");
        }

        public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
        {
            var products = new List<IAPProduct>();
            string[] ids = androidSkus ?? iosProductIdentifiers ?? new string[0];
            for (int i = 0; i < ids.Length; i++)
                products.Add(new IAPProduct { productId = ids[i], title = ids[i], price = (i + 1 - 0.01).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), currencyCode = "USD" });
            Console.WriteLine("IAP: product data for " + products.Count + " products");
            completionHandler?.Invoke(products);
        }

        public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
        {
            Purchase(productId, false, completionHandler);
        }

        public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler)
        {
            Purchase(productId, true, completionHandler);
        }

        static void Purchase(string productId, bool keep, Action<bool, string> completionHandler)
        {
            if (!purchaseSucceeds)
            {
                Console.WriteLine("IAP: purchase of " + productId + " failed (billing is unpaid here)");
                completionHandler?.Invoke(false, "billing unavailable");
                return;
            }
            long now = DateTime.UtcNow.ToFileTimeUtc();
            var purchase = new GooglePurchase
            {
                packageName = "local", orderId = "local." + now, productId = productId, developerPayload = "", type = "inapp",
                purchaseTime = now, purchaseState = GooglePurchase.GooglePurchaseState.Purchased, purchaseToken = "local", signature = "",
                originalJson = "{\"productId\":\"" + productId + "\"}"
            };
            if (keep) androidPurchasedItems.Add(purchase);
            Console.WriteLine("IAP: purchase of " + productId + " succeeded (test)");
            completionHandler?.Invoke(true, null);
            GoogleIABManager.RaisePurchaseSucceeded(purchase);
        }
    }

    public static class Utils
    {
        public static void logObject(object obj)
        {
            if (obj is IEnumerable list && !(obj is string))
                foreach (object o in list) Console.WriteLine(o);
            else
                Console.WriteLine(obj);
        }
    }
}
