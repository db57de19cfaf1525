/*
 * Sets up in-app billing through OpenIAB and turns store results into game rewards. Awake
 * subscribes to the billing events before Start maps each product id and initializes the library.
 * Once billing is supported, the inventory is queried, and the two non-consumables (ad removal and
 * the suit) are re-granted from it or from restored transactions. Purchases are dispatched by SKU:
 * non-consumables set persistent flags, while heart packs add hearts and are then consumed.
 * Purchase results hide the please-wait overlay. When a buy interrupted the paused continue
 * screen, the 10-heart purchase or a failure resumes time.
 */
using UnityEngine;
using OnePF;
using System;

public class OpenIABManager : MonoBehaviour
{
    /// <summary>
    /// Static events, so subscribers are held independently of any instance of this component.
    /// adsRemovedEvent fires after a successful ad-removal purchase, and purchaseFailedEvent fires
    /// after a failed purchase or restore.
    /// </summary>
    public static event Action adsRemovedEvent;
    public static event Action purchaseFailedEvent;

    Options options;

    public string googlePlayStoreKey = "GOOGLE_PLAY_LICENSE_KEY_PLACEHOLDER";
    public string removeAdsProductId = "mtremoveads";
    public string doubleGoldSuitId = "mtdoublegold";
    public string buy10HeartsId = "mthearts10";
    public string buy25HeartsId = "mthearts25";
    public string buy100HeartsId = "mthearts100";

    void Awake()
    {
        // Listen to all events
        OpenIABEventManager.billingSupportedEvent += OnBillingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent += OnConsumeSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent += OnConsumeFailedEvent;
        OpenIABEventManager.transactionRestoredEvent += OnTransactionRestoredEvent;
        OpenIABEventManager.restoreFailedEvent += OnTransactionRestoreFailedEvent;
    }

    void Start()
    {

        // Each SKU maps to the same id string on both stores.
        OpenIAB.mapSku(removeAdsProductId, OpenIAB_iOS.STORE, removeAdsProductId);
        OpenIAB.mapSku(removeAdsProductId, OpenIAB_Android.STORE_GOOGLE, removeAdsProductId);

        OpenIAB.mapSku(doubleGoldSuitId, OpenIAB_iOS.STORE, doubleGoldSuitId);
        OpenIAB.mapSku(doubleGoldSuitId, OpenIAB_Android.STORE_GOOGLE, doubleGoldSuitId);


        OpenIAB.mapSku(buy10HeartsId, OpenIAB_iOS.STORE, buy10HeartsId);
        OpenIAB.mapSku(buy10HeartsId, OpenIAB_Android.STORE_GOOGLE, buy10HeartsId);

        OpenIAB.mapSku(buy25HeartsId, OpenIAB_iOS.STORE, buy25HeartsId);
        OpenIAB.mapSku(buy25HeartsId, OpenIAB_Android.STORE_GOOGLE, buy25HeartsId);

        OpenIAB.mapSku(buy100HeartsId, OpenIAB_iOS.STORE, buy100HeartsId);
        OpenIAB.mapSku(buy100HeartsId, OpenIAB_Android.STORE_GOOGLE, buy100HeartsId);

        options = new Options();
        // Google is listed before the iOS store. VERIFY_EVERYTHING makes the library verify
        // purchases, which is why the Google license key is added to storeKeys.
        options.prefferedStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE ,OpenIAB_iOS.STORE};
        options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
        options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
        options.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, googlePlayStoreKey);

        // Must follow the mapSku calls and option setup. The billing-supported event fires
        // afterwards and starts the inventory query.
        OpenIAB.init(options);
	}

    void OnBillingSupportedEvent()
    {
        // Re-grants owned non-consumables on each launch, so ad removal and the suit come back
        // even if the local flags were cleared.
        OpenIAB.queryInventory();
    }

    void OnBillingNotSupportedEvent(string error)
    {
        Debug.Log(error);
    }

    public void restorePurchases()
    {
        OpenIAB.restoreTransactions();
    }

    void OnTransactionRestoreFailedEvent(string item)
    {
        NotPurchased();
    }

    void OnTransactionRestoredEvent(string item)
    {
        // Only the two non-consumables are restored here. Heart packs are consumed after purchase
        // and have no restore branch.
        if(item.Equals(removeAdsProductId))
        {
            SecurePlayerPrefs.SetInt("AdsFree", 1, "PREFS_PASSWORD_PLACEHOLDER");
        }

        if(item.Equals(doubleGoldSuitId))
        {
            SavedParameters.SetParamater("DonaldSuit", 1);
            SavedParameters.SaveParameters();
        }
    }

    void OnQueryInventorySucceededEvent(OnePF.Inventory json)
    {
        // Sets the same flags as the purchase handlers but does not refresh the store or skins UI.
        if(json.HasPurchase(removeAdsProductId))
        {
            SecurePlayerPrefs.SetInt("AdsFree", 1, "PREFS_PASSWORD_PLACEHOLDER");
        }
        if(json.HasPurchase(doubleGoldSuitId))
        {
            SavedParameters.SetParamater("DonaldSuit", 1);
            SavedParameters.SaveParameters();
        }
    }

    public void PurchaseRemoveAdds()
    {
        OpenIAB.purchaseProduct(removeAdsProductId);
    }

    public void PurhcaseDoubleGold()
    {
        OpenIAB.purchaseProduct(doubleGoldSuitId);
    }

    public void Purhcase10Hearts()
    {
        OpenIAB.purchaseProduct(buy10HeartsId);
    }

    public void Purchase25Hearts()
    {
        OpenIAB.purchaseProduct(buy25HeartsId);
    }

    public void Purhcase100Hearts()
    {
        OpenIAB.purchaseProduct(buy100HeartsId);
    }

    void OnQueryInventoryFailedEvent(string error)
    {
    }

    void OnPurchaseSucceededEvent(Purchase empty)
    {
        // These are separate ifs rather than else-if. As long as the product ids are distinct, a
        // SKU matches at most one branch.
        if(empty.Sku.Equals(removeAdsProductId))
        {
            removeAds();
        }
        if(empty.Sku.Equals(doubleGoldSuitId))
        {
            buyDoubleGoldSuit();
        }
        if(empty.Sku.Equals(buy10HeartsId))
        {
            buy10Hearts(empty); 
        }
        if(empty.Sku.Equals(buy25HeartsId))
        {
            buy25Hearts(empty);
        }
        if(empty.Sku.Equals(buy100HeartsId))
        {
            buy100Hearts(empty);
        }
    }

    /// <summary>
    /// The error code and message are ignored, and every failure goes through NotPurchased.
    /// </summary>
    void OnPurchaseFailedEvent(int num, string empty)
    {
        NotPurchased();
    }

    void OnConsumeSucceededEvent(Purchase success)
    {
    }

    /// <summary>
    /// A failed consume only hides the overlay. The hearts were already added before consumeProduct
    /// was called.
    /// </summary>
    void OnConsumeFailedEvent(string empty)
    {
        GameManager.instance.PleaseWaitHolder.SetPleaseWait(false);
    }

    void removeAds()
    {
        SecurePlayerPrefs.SetInt("AdsFree", 1, "PREFS_PASSWORD_PLACEHOLDER");
        
        GameManager.instance.StoreUIHolder.CheckRemoveAdsButton();
        
        GameManager.instance.PleaseWaitHolder.SetPleaseWait(false);

        // The event is null when nothing is subscribed, so it is invoked only after this check.
        if(adsRemovedEvent!=null)
        {
            adsRemovedEvent();
        }
    }

    void buyDoubleGoldSuit()
    {
        SavedParameters.SetParamater("DonaldSuit", 1);
        SavedParameters.SaveParameters();
        GameManager.instance.SkinsUIHolder.AddTrumpSuit();
        
        GameManager.instance.PleaseWaitHolder.SetPleaseWait(false);
    }

    void buy10Hearts(Purchase empty)
    {
        GameManager.instance.AddHeart(10);
        GameManager.instance.PleaseWaitHolder.SetPleaseWait(false);
        // Only the 10-heart pack resumes a paused continue screen. The 25 and 100 packs leave
        // inBuyProcess and timeScale unchanged.
        if(GameManager.instance.inBuyProcess)
        {
            Time.timeScale=1;
            GameManager.instance.inBuyProcess=false;
            GameManager.instance.ContinueUIHolder.ResetContinueTimer();
        }

        // Consumed last, after the hearts are granted, so the pack can be bought again. The
        // consume-success handler does nothing further.
        OpenIAB.consumeProduct (empty);
    }

    void buy25Hearts(Purchase empty)
    {
        GameManager.instance.AddHeart(25);
        GameManager.instance.PleaseWaitHolder.SetPleaseWait(false);
        
        OpenIAB.consumeProduct (empty);
    }

    void buy100Hearts(Purchase empty)
    {
        GameManager.instance.AddHeart(100);
        GameManager.instance.PleaseWaitHolder.SetPleaseWait(false);
        
        OpenIAB.consumeProduct (empty);
    }

    void NotPurchased()
    {
        GameManager.instance.PleaseWaitHolder.SetPleaseWait(false);

        if(purchaseFailedEvent!=null)
        {
            purchaseFailedEvent();
        }

        // Undoes the pause of a buy started from the continue screen. It restores timeScale to 1,
        // clears the flag and restarts the continue timer.
        if(GameManager.instance.inBuyProcess)
        {
            Time.timeScale=1;
            GameManager.instance.inBuyProcess=false;
            GameManager.instance.ContinueUIHolder.ResetContinueTimer();
        }
    }

}
