// Stand-in for the Vungle video-ad plug-in: after init an ad is cached, and a played ad starts, is viewed to its end
// and ends, its events fired on the following frames.
using System;
using Prime31;
using UnityEngine;

public static class Vungle
{
    private const double AdLength = 15;
    private static bool _adCached;

    public static event Action onAdStartedEvent;
    public static event Action onAdEndedEvent;
    public static event Action<double, double> onAdViewedEvent;
    public static event Action onCachedAdAvailableEvent;

    public static void init(string androidAppId, string iosAppId)
    {
        Debug.Log("[Vungle] init");
        PluginCallbacks.Later(() =>
        {
            _adCached = true;
            if (onCachedAdAvailableEvent != null) onCachedAdAvailableEvent();
        });
    }

    public static bool isAdvertAvailable()
    {
        return _adCached;
    }

    public static void playAd(bool incentivized, string user)
    {
        if (!_adCached)
        {
            Debug.Log("[Vungle] no ad available");
            return;
        }
        Debug.Log("[Vungle] playing an ad");
        PluginCallbacks.Later(() =>
        {
            if (onAdStartedEvent != null) onAdStartedEvent();
            PluginCallbacks.Later(() =>
            {
                if (onAdViewedEvent != null) onAdViewedEvent(AdLength, AdLength);
                if (onAdEndedEvent != null) onAdEndedEvent();
            });
        });
    }
}
