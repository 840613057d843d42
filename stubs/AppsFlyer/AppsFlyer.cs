// Stand-in for the AppsFlyer attribution SDK (AppsFlyer, AppsFlyerTrackerCallbacks): records and logs tracked events; no conversion data arrives.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
#pragma warning disable CS0067 // events nothing raises: no conversion data arrives here

public static class AppsFlyer
{
    /// <summary>Every event tracked, oldest first (for tests).</summary>
    public static readonly List<KeyValuePair<string, Dictionary<string, string>>> TrackedEvents = new List<KeyValuePair<string, Dictionary<string, string>>>();

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        TrackedEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, eventValues));
        Debug.Log("AppsFlyer stand-in: " + eventName + " {" + string.Join(", ", (eventValues ?? new Dictionary<string, string>()).Select(p => p.Key + "=" + p.Value)) + "}");
    }
}

public class AppsFlyerTrackerCallbacks : MonoBehaviour
{
    public static event Action<string> OnReceiveConversionData;
    public static event Action<string> OnReceiveConversionDataWithError;
}
