// Stand-in for Prime31's cross-store IAP layer (IAP, IAPProduct) over the Google Play billing stand-in.
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public static class IAP
{
    private static bool _billingReady;

    public static void init(string androidPublicKey)
    {
        Debug.Log("[IAP] init");
        PluginCallbacks.Later(() =>
        {
            _billingReady = true;
            GoogleIABManager.OnBillingSupported();
        });
    }

    // Queries the store's inventory (firing its event with the owned purchases), then hands the listed products on.
    public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
    {
        PluginCallbacks.Later(() =>
        {
            if (!_billingReady)
            {
                completionHandler(null);
                return;
            }
            var skus = new List<GoogleSkuInfo>();
            var products = new List<IAPProduct>();
            foreach (var sku in GoogleIAB.catalogue)
            {
                if (Array.IndexOf(androidSkus, sku.productId) >= 0)
                {
                    skus.Add(sku);
                    products.Add(new IAPProduct(sku.productId, sku.title, sku.price, sku.description, "$"));
                }
            }
            GoogleIABManager.OnQueryInventorySucceeded(new List<GooglePurchase>(GoogleIAB.owned), skus);
            completionHandler(products);
        });
    }

    // Buys and, once bought, consumes the product.
    public static void purchaseConsumableProduct(string productId, Action<bool> completionHandler)
    {
        PluginCallbacks.Later(() =>
        {
            GooglePurchase purchase;
            string error = GoogleIAB.Buy(productId, out purchase);
            if (error == null)
            {
                GoogleIABManager.OnPurchaseSucceeded(purchase);
                GoogleIAB.owned.Remove(purchase);
            }
            else
            {
                GoogleIABManager.OnPurchaseFailed(error);
            }
            completionHandler(error == null);
        });
    }
}

public class IAPProduct
{
    public string productId;
    public string title;
    public string price;
    public string description;
    public string currencyCode;

    public IAPProduct(string productId, string title, string price, string description, string currencyCode)
    {
        this.productId = productId;
        this.title = title;
        this.price = price;
        this.description = description;
        this.currencyCode = currencyCode;
    }
}
