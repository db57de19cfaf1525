// Stand-in for the maker's SDK cockpit (POA.POACockpit): ads, their events, rate-us, leave-for-action flag, app events.
using System;
using UnityEngine;
using POA.POAUtils;

namespace POA.Interface
{
    /// <summary>Placement an interstitial is shown at.</summary>
    public enum POPs { G }
}

namespace POA.POACockpit
{
    using POA.Interface;

    public enum InterstitialType { Static }

    public static class Cockpit
    {
        /// <summary>True once the remove-ads purchase has set "AdsFree".</summary>
        public static bool AdsFree
        {
            get { return SecurePlayerPrefs.GetInt("AdsFree", 0, null) == 1; }
        }

        /// <summary>The app is about to leave for a store, dialog or sign-in; marks it so the return is not taken for a new session.</summary>
        public static void WillLeaveForActions()
        {
            Debug.Log("[Cockpit] will leave for actions");
            SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, null);
        }
    }

    public static class AdsManagerEventHandler
    {
        public static event Action<POPs, InterstitialType, string> InterstitialDismissedEvent;
        public static event Action<bool> RewardedVideoFinishedWithRewardEvent;

        internal static void InterstitialDismissed(POPs pop)
        {
            foreach (var h in LiveHandlers.Of(InterstitialDismissedEvent))
            {
                h(pop, InterstitialType.Static, "");
            }
        }

        internal static void RewardedVideoFinishedWithReward(bool watched)
        {
            foreach (var h in LiveHandlers.Of(RewardedVideoFinishedWithRewardEvent))
            {
                h(watched);
            }
        }
    }

    /// <summary>The ads network: logs each request; an interstitial is dismissed at once, a rewarded video is always ready and always watched.</summary>
    public class AdsManager : MonoBehaviour
    {
        public static event Action<bool> RewardedVideoStartedEvent;
        public static event Action<bool> RewardedVideoFinishedEvent;

        public static AdsManager Instance
        {
            get { return SyncObject<AdsManager>.Instance; }
        }

        public void ShowInterstitial(POPs pop)
        {
            if (Cockpit.AdsFree)
            {
                Debug.Log("[Ads] interstitial " + pop + " skipped (ads free)");
                return;
            }
            Debug.Log("[Ads] interstitial " + pop + " shown and dismissed");
            AdsManagerEventHandler.InterstitialDismissed(pop);
        }

        public void ShowBanner()
        {
            Debug.Log(Cockpit.AdsFree ? "[Ads] banner skipped (ads free)" : "[Ads] banner shown");
        }

        public void HideBanner()
        {
            Debug.Log("[Ads] banner hidden");
        }

        public bool HasRewardedVideo()
        {
            return true;
        }

        public bool IsRewardedVideoAvailable()
        {
            return HasRewardedVideo();
        }

        public void ShowRewardedVideo()
        {
            Debug.Log("[Ads] rewarded video shown and watched");
            foreach (var h in LiveHandlers.Of(RewardedVideoStartedEvent))
            {
                h(true);
            }
            foreach (var h in LiveHandlers.Of(RewardedVideoFinishedEvent))
            {
                h(true);
            }
            AdsManagerEventHandler.RewardedVideoFinishedWithReward(true);
        }
    }

    public static class RateUs
    {
        public static void Activate()
        {
            Debug.Log("[RateUs] activate");
        }
    }

    /// <summary>The cockpit's app-event logger (sent on to the Facebook stand-in).</summary>
    public static class FacebookManager
    {
        public static void LogAppEvent(string eventName)
        {
            Facebook.Unity.FB.LogAppEvent(eventName);
        }
    }
}
