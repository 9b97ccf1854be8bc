// Stand-in for the MoPub ad plug-in: banners and interstitials show nothing; each call is written to the log.
using UnityEngine;

public static class MoPub
{
    public static void showBanner(bool shouldShow)
    {
        Debug.Log("[MoPub] banner " + (shouldShow ? "shown" : "hidden"));
    }

    public static void requestInterstitialAd(string adUnitId, string keywords)
    {
        Debug.Log("[MoPub] interstitial requested: " + adUnitId);
    }

    public static void showInterstitialAd(string adUnitId)
    {
        Debug.Log("[MoPub] interstitial shown: " + adUnitId);
    }
}
