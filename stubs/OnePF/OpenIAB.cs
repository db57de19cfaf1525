// Stand-in for the OnePF OpenIAB billing plug-in: billing is supported, nothing is owned, every purchase fails.
// Test-only switch: OpenIAB.TestSucceedNext. Nothing in src, host or any setting/file sets it; only a test's own code may.
using System;
using System.Collections.Generic;
using UnityEngine;
using POA.POAUtils;

namespace OnePF
{
    public enum OptionsVerifyMode { VERIFY_EVERYTHING }

    public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }

    public class Options
    {
        public string[] prefferedStoreNames;
        public OptionsVerifyMode verifyMode;
        public SearchStrategy storeSearchStrategy;
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    }

    public class Purchase
    {
        public string Sku { get; private set; }

        internal Purchase(string sku)
        {
            Sku = sku;
        }
    }

    /// <summary>What the user owns: always nothing here.</summary>
    public class Inventory
    {
        public bool HasPurchase(string sku)
        {
            return false;
        }
    }

    public static class OpenIAB_iOS
    {
        public const string STORE = "appstore";
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public static class OpenIABEventManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;
        public static event Action<string> transactionRestoredEvent;
        public static event Action<string> restoreFailedEvent;

        /// <summary>
        /// Handlers whose target is a destroyed Unity object are skipped here, unlike raising the
        /// event directly, which calls every subscriber.
        /// </summary>
        internal static void BillingSupported() { foreach (var h in LiveHandlers.Of(billingSupportedEvent)) h(); }
        internal static void QueryInventorySucceeded(Inventory inventory) { foreach (var h in LiveHandlers.Of(queryInventorySucceededEvent)) h(inventory); }
        internal static void PurchaseSucceeded(Purchase purchase) { foreach (var h in LiveHandlers.Of(purchaseSucceededEvent)) h(purchase); }
        internal static void PurchaseFailed(int code, string message) { foreach (var h in LiveHandlers.Of(purchaseFailedEvent)) h(code, message); }
        internal static void ConsumePurchaseSucceeded(Purchase purchase) { foreach (var h in LiveHandlers.Of(consumePurchaseSucceededEvent)) h(purchase); }
        internal static void RestoreFailed(string message) { foreach (var h in LiveHandlers.Of(restoreFailedEvent)) h(message); }
    }

    /// <summary>Answers each call at once through OpenIABEventManager's events.</summary>
    public static class OpenIAB
    {
        /// <summary>TEST ONLY: the next purchaseProduct of this SKU succeeds once, then it is cleared.</summary>
        public static string TestSucceedNext;

        /// <summary>
        /// Only logs: no mapping is recorded, so purchaseProduct and the events see the SKU exactly
        /// as passed, whereas the plug-in registers the store-specific SKU.
        /// </summary>
        public static void mapSku(string sku, string storeName, string storeSku)
        {
            Debug.Log("[OpenIAB] map " + sku + " on " + storeName + " to " + storeSku);
        }

        /// <summary>
        /// The options are not read: no store is searched for or bound and no store key is checked
        /// before billing is reported as supported.
        /// </summary>
        public static void init(Options options)
        {
            Debug.Log("[OpenIAB] init, billing supported");
            OpenIABEventManager.BillingSupported();
        }

        public static void queryInventory()
        {
            Debug.Log("[OpenIAB] inventory: nothing owned");
            OpenIABEventManager.QueryInventorySucceeded(new Inventory());
        }

        public static void purchaseProduct(string sku)
        {
            if (sku != null && sku == TestSucceedNext)
            {
                TestSucceedNext = null;
                Debug.Log("[OpenIAB] purchase " + sku + " succeeded");
                OpenIABEventManager.PurchaseSucceeded(new Purchase(sku));
                return;
            }
            Debug.Log("[OpenIAB] purchase " + sku + " failed: not paid");
            OpenIABEventManager.PurchaseFailed(1, "User canceled");
        }

        /// <summary>
        /// Consumes without asking any store, and consumePurchaseFailedEvent is never raised.
        /// </summary>
        public static void consumeProduct(Purchase purchase)
        {
            Debug.Log("[OpenIAB] consumed " + purchase.Sku);
            OpenIABEventManager.ConsumePurchaseSucceeded(purchase);
        }

        public static void restoreTransactions()
        {
            Debug.Log("[OpenIAB] restore: nothing to restore");
            OpenIABEventManager.RestoreFailed("Nothing to restore");
        }
    }
}
