// Stand-in for the Prime31 Google Play billing plugin's calls: billing is supported, the inventory
// holds no purchases nor product details, and no purchase is ever paid.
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

    // Answers with no purchases and no product details: the stand-in's store lists no products, so it knows no
    // title or price for the ones asked.
    public static void queryInventory(string[] skus)
    {
        UnityEngine.Engine.nextFrame.Add(() => GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(), new List<GoogleSkuInfo>()));
    }

    public static void purchaseProduct(string sku)
    {
        Debug.Log("GoogleIAB: purchase of " + sku + " was not paid (stand-in billing)");
    }
}
