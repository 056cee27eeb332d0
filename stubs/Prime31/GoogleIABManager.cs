// Stand-in for the Prime31 Google Play billing plugin's events. Only a test's own call
// (ReportPurchaseForTest) reports a purchase.
using System;
using System.Collections.Generic;

public static class GoogleIABManager
{
    public static event Action billingSupportedEvent;
    // Never raised: the stand-in's billing is always supported.
#pragma warning disable 0067
    public static event Action<string> billingNotSupportedEvent;
#pragma warning restore 0067
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;

    // For tests only (internal, seen by Tests): raises purchaseSucceededEvent at once, as the store would after a payment.
    internal static void ReportPurchaseForTest(string productId,
        GooglePurchase.GooglePurchaseState state = GooglePurchase.GooglePurchaseState.Purchased)
    {
        if (purchaseSucceededEvent != null)
        {
            purchaseSucceededEvent(new GooglePurchase { productId = productId, purchaseState = state });
        }
    }

    internal static void RaiseBillingSupported()
    {
        if (billingSupportedEvent != null)
        {
            billingSupportedEvent();
        }
    }

    internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        if (queryInventorySucceededEvent != null)
        {
            queryInventorySucceededEvent(purchases, skus);
        }
    }

    internal static void Reset()
    {
        billingSupportedEvent = null;
        billingNotSupportedEvent = null;
        purchaseSucceededEvent = null;
        queryInventorySucceededEvent = null;
    }
}
