// Stand-in for Prime31's FlurryAndroid analytics plug-in: the session start and each event are written to the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FlurryAndroid
{
    public static void onStartSession(string apiKey, bool enableTestAds, bool enableAds, bool enableCrashReporting)
    {
        Debug.Log("[Flurry] session started");
    }

    public static void logEvent(string eventName, bool isTimed)
    {
        Debug.Log("[Flurry] " + eventName);
    }

    public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
    {
        Debug.Log("[Flurry] " + eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + ": " + p.Value)) + "}");
    }
}
