// Stand-in for the Facebook SDK (Facebook.Unity.FB): logs what it is sent; login always succeeds.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public interface ILoginResult
    {
    }

    public static class FB
    {
        class LoginResult : ILoginResult
        {
        }

        public static bool IsLoggedIn { get; private set; }

        public static void Init(Action onInitComplete)
        {
            Debug.Log("[Facebook] init");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            Debug.Log("[Facebook] activate app");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
        {
            Debug.Log("[Facebook] login with " + string.Join(", ", permissions));
            IsLoggedIn = true;
            // No dialog is shown: the empty result comes at once, while the SDK answers later and
            // may report a cancel or an error.
            callback?.Invoke(new LoginResult());
        }

        public static void LogAppEvent(string eventName)
        {
            Debug.Log("[Facebook] event " + eventName);
        }

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture)
        {
            Debug.Log("[Facebook] feed share " + link + " \"" + linkName + "\" \"" + linkCaption + "\" \"" + linkDescription + "\" " + picture);
        }
    }
}
