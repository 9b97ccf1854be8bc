// Stand-in for Prime31's GoogleIABManager: the billing events, fired as the plug-in fires them.
using System;
using System.Collections.Generic;

public static class GoogleIABManager
{
    public static event Action billingSupportedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string> purchaseFailedEvent;

    // An app start (the host's new session): no handler of the last run's objects is left, as with a new process.
    public static void Reset() { billingSupportedEvent = null; queryInventorySucceededEvent = null; purchaseSucceededEvent = null; purchaseFailedEvent = null; }
    internal static void OnBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
    internal static void OnQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); }
    internal static void OnPurchaseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
    internal static void OnPurchaseFailed(string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(error); }
}
