// Stand-in for the AppsFlyer analytics plug-in: logs each event with its values.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
    public static void trackRichEvent(string eventName, Dictionary<string, string> values)
    {
        Debug.Log("[AppsFlyer] event " + eventName + " {" + string.Join(", ", values.Select(kv => kv.Key + "=" + kv.Value)) + "}");
    }
}
