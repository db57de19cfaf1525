// Stand-in for the Prime31 Flurry analytics plug-in: logs each event.
using UnityEngine;

namespace Prime31
{
    public static class FlurryAnalytics
    {
        public static void logEvent(string eventName)
        {
            Debug.Log("[Flurry] event " + eventName);
        }
    }
}
