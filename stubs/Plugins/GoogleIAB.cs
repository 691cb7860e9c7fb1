// Stand-in for the Google Play billing plugin (GoogleIAB, GoogleIABManager): it answers unpaid, unless a test has marked a product paid.
using System;
using System.Collections.Generic;

public class GooglePurchase
{
    public string productId;
}

/// <summary>Results reach the game through these events, as the plugin delivers them.</summary>
public static class GoogleIABManager
{
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string> purchaseFailedEvent;
    public static event Action<List<GooglePurchase>> queryInventorySucceededEvent;

    internal static void PurchaseSucceeded(GooglePurchase purchase)
    {
        if (purchaseSucceededEvent != null) {
            purchaseSucceededEvent(purchase);
        }
    }

    internal static void PurchaseFailed(string error)
    {
        if (purchaseFailedEvent != null) {
            purchaseFailedEvent(error);
        }
    }

    internal static void QueryInventorySucceeded(List<GooglePurchase> purchases)
    {
        if (queryInventorySucceededEvent != null) {
            queryInventorySucceededEvent(purchases);
        }
    }
}

public static class GoogleIAB
{
    static readonly HashSet<string> paid = new HashSet<string>();
    static readonly List<string> owned = new List<string>();

    /// <summary>For tests only: the next purchase of this product goes through.</summary>
    public static void markPaid(string sku)
    {
        paid.Add(sku);
    }

    public static void init(string publicKey)
    {
        Console.WriteLine("GoogleIAB: init");
    }

    public static void unbindService()
    {
        Console.WriteLine("GoogleIAB: unbind");
    }

    /// <summary>The owned products among the skus.</summary>
    public static void queryInventory(string[] skus)
    {
        List<GooglePurchase> purchases = new List<GooglePurchase>();
        foreach (string sku in skus) {
            if (owned.Contains(sku)) {
                purchases.Add(new GooglePurchase { productId = sku });
            }
        }
        GoogleIABManager.QueryInventorySucceeded(purchases);
    }

    public static void purchaseProduct(string sku)
    {
        if (!paid.Remove(sku)) {
            GoogleIABManager.PurchaseFailed("Purchase of " + sku + " was not paid.");
            return;
        }
        owned.Add(sku);
        GoogleIABManager.PurchaseSucceeded(new GooglePurchase { productId = sku });
    }

    public static void consumeProduct(string sku)
    {
        owned.Remove(sku);
    }
}
