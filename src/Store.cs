using UnityEngine;
using UnityEngine.UI;
using Prime31;
using POA.POACockpit;
using POA.POAUtils;

/// <summary>
/// Hearts shop panel: heart packs and ad removal bought through the store, and one free heart
/// per round for watching a video.
/// </summary>
public class Store : MonoBehaviour
{
    public bool isStore;
    public bool dontShowLifeAgain;
    public OpenIABManager iabManager;

    Button xButton;
    Button buy10Button;
    Button buy25Button;
    Button buy100Button;
    Button removeAdsButton;
    GameObject videoLifeButton;
    bool didWatch;

    void Awake()
    {
        xButton = transform.FindChild("Store_XButton").GetComponent<Button>();
        buy10Button = transform.FindChild("Store_10HeartsButton").GetComponent<Button>();
        buy25Button = transform.FindChild("Store_25HeartsButton").GetComponent<Button>();
        buy100Button = transform.FindChild("Store_100HeartsButton").GetComponent<Button>();
        removeAdsButton = transform.FindChild("Store_RemoveAdsButton").GetComponent<Button>();
        videoLifeButton = transform.FindChild("Store_WatchLife").gameObject;
    }

    public void ActivateStore()
    {
        isStore = true;
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(true);
        }
        SetButtons(true);

        // The free life is offered once per round (StartGame clears dontShowLifeAgain), and only
        // while a video is ready.
        videoLifeButton.SetActive(!dontShowLifeAgain && SyncObject<AdsManager>.Instance.HasRewardedVideo());
        AdsManagerEventHandler.RewardedVideoFinishedWithRewardEvent += AddVideoLife;

        CheckRemoveAdsButton();
    }

    public void DisableStore()
    {
        isStore = false;
        SetButtons(false);
        AdsManagerEventHandler.RewardedVideoFinishedWithRewardEvent -= AddVideoLife;
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    void SetButtons(bool set)
    {
        xButton.enabled = set;
        buy10Button.enabled = set;
        buy25Button.enabled = set;
        buy100Button.enabled = set;
        removeAdsButton.enabled = set;
    }

    /// <summary>
    /// Also the "Buy" of the continue dialog. There the offer's countdown is held until the
    /// store answers; OpenIABManager then restarts it, clears inBuyProcess and hides the wait.
    /// </summary>
    public void Buy10Hearts()
    {
        if (GameManager.instance.inBuyProcess)
        {
            GameManager.instance.ContinueUIHolder.StopTimer();
        }
        StartPurchase(iabManager.Purhcase10Hearts);
    }

    public void Buy25Hearts()
    {
        StartPurchase(iabManager.Purchase25Hearts);
    }

    public void Buy100Hearts()
    {
        StartPurchase(iabManager.Purhcase100Hearts);
    }

    public void RemoveAds()
    {
        StartPurchase(iabManager.PurchaseRemoveAdds);
    }

    /// <summary>
    /// The wait overlay goes up before the purchase starts; every answer of OpenIABManager,
    /// paid or not, takes it down.
    /// </summary>
    void StartPurchase(System.Action purchase)
    {
        Cockpit.WillLeaveForActions();
        GameManager.instance.PleaseWaitHolder.SetPleaseWait(true);
        purchase();
    }

    /// <summary>
    /// Only ever hides the button, here and in the settings; their Activate shows it again first.
    /// </summary>
    public void CheckRemoveAdsButton()
    {
        if (Cockpit.AdsFree)
        {
            removeAdsButton.gameObject.SetActive(false);
            GameManager.instance.SettingsUIHolder.CheckRemoveAdsButton();
        }
    }

    public void WatchPressed()
    {
        didWatch = true;
    }

    /// <summary>
    /// Rewarded-video callback: pays a heart only for a video started from this shop.
    /// </summary>
    void AddVideoLife(bool watched)
    {
        if (didWatch)
        {
            didWatch = false;
            if (watched)
            {
                GameManager.instance.AddHeart(1);
                dontShowLifeAgain = true;
                videoLifeButton.SetActive(false);
                SoundManager.Instance.SetFadeAudioListener();
                FlurryAnalytics.logEvent("VideoCompleted_FreeLife");
            }
        }
    }
}
