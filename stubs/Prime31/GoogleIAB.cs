// Stand-in for the Prime31 Google Play billing plugin's calls: billing is supported, the inventory
// holds no purchases, and no purchase is ever paid.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GoogleIAB
{
    public static void init(string publicKey)
    {
        Debug.Log("GoogleIAB: init (stand-in, nothing is ever paid)");
        UnityEngine.Engine.nextFrame.Add(GoogleIABManager.RaiseBillingSupported);
    }

    // Answers with no purchases and one entry per product asked, which knows only its id.
    public static void queryInventory(string[] skus)
    {
        List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
        foreach (string sku in skus)
        {
            infos.Add(new GoogleSkuInfo { productId = sku, title = sku, description = sku, price = "-" });
        }
        UnityEngine.Engine.nextFrame.Add(() => GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(), infos));
    }

    public static void purchaseProduct(string sku)
    {
        Debug.Log("GoogleIAB: purchase of " + sku + " was not paid (stand-in billing)");
    }
}
