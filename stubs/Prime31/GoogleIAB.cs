// Stand-in for Prime31's Google Play billing plug-in (GoogleIAB, GooglePurchase, GoogleSkuInfo): a store that lists
// its products with prices and answers a purchase unpaid unless a test's own call has set it paid.
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public static class GoogleIAB
{
    private static bool _paid;
    // The Play Store's listing: every product id the game asks for.
    internal static readonly GoogleSkuInfo[] catalogue =
    {
        new GoogleSkuInfo("lives_5", "5 Lives", "0.99", "Five extra lives"),
        new GoogleSkuInfo("specialwave_5", "5 Spermicidal Waves", "0.99", "Five spermicidal waves"),
        new GoogleSkuInfo("testproduct1", "Test Product 1", "0.99", "Test product one"),
        new GoogleSkuInfo("testproduct2", "Test Product 2", "1.99", "Test product two"),
        new GoogleSkuInfo("skin001", "Skin 001", "0.99", "First skin"),
        new GoogleSkuInfo("skin002", "Skin 002", "0.99", "Second skin"),
    };
    internal static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

    // For tests only: whether the next purchases are paid.
    public static void SetPaidForTest(bool paid)
    {
        _paid = paid;
    }

    public static void purchaseProduct(string sku, string developerPayload)
    {
        PluginCallbacks.Later(() =>
        {
            GooglePurchase purchase;
            string error = Buy(sku, out purchase);
            if (error == null)
                GoogleIABManager.OnPurchaseSucceeded(purchase);
            else
                GoogleIABManager.OnPurchaseFailed(error);
        });
    }

    public static void consumeProduct(string sku)
    {
        PluginCallbacks.Later(() => Debug.Log(owned.RemoveAll(p => p.productId == sku) > 0
            ? "[GoogleIAB] consumed " + sku : "[GoogleIAB] nothing to consume for " + sku));
    }

    // Null on success, else the store's reason.
    internal static string Buy(string sku, out GooglePurchase purchase)
    {
        purchase = null;
        if (System.Array.Find(catalogue, s => s.productId == sku) == null)
            return "Item unavailable: " + sku;
        if (owned.Exists(p => p.productId == sku))
            return "Item already owned: " + sku;
        if (!_paid)
            return "Payment declined: " + sku;
        purchase = new GooglePurchase(sku);
        owned.Add(purchase);
        Debug.Log("[GoogleIAB] purchased " + sku);
        return null;
    }
}

public class GooglePurchase
{
    public string productId;

    internal GooglePurchase(string productId)
    {
        this.productId = productId;
    }
}

public class GoogleSkuInfo
{
    public string productId;
    internal string title;
    internal string price;
    internal string description;

    internal GoogleSkuInfo(string productId, string title, string price, string description)
    {
        this.productId = productId;
        this.title = title;
        this.price = price;
        this.description = description;
    }
}
