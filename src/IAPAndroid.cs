/*
 * Connects the game's shop to Google Play in-app billing through GoogleIAB and the events
 * GoogleIABManager raises. Initialize subscribes the handlers and starts billing with the key.
 * Once billing is reported as supported, the product IDs are sent in an inventory query, and the
 * SKU details that come back fill itemInfo, which GetIAPProperties then exposes. BuyOnline starts
 * a purchase for a shop index, and a successful purchase is mapped back to that index and handed
 * to IAPManager.BuyOnlineSucceed. itemKeys and itemIndices must stay exact mirrors of each other.
 */
using UnityEngine;
using System.Collections.Generic;

public class IAPAndroid : MonoBehaviour
{
    /// <summary>
    /// Key handed to GoogleIAB.init when billing starts.
    /// </summary>
    private string publickey =
        "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";

    /// <summary>
    /// Shop index to store product ID, read by BuyOnline and CheckPrices; keys 1 to 4 are the
    /// indices IAPManager passes in.
    /// </summary>
    private Dictionary<int, string> itemKeys = new Dictionary<int, string>() {
        {1,"coin_pack_01"},
        {2,"coin_pack_02"},
        {3,"coin_pack_03"},
        {4,"coin_doubler"}
    };
    /// <summary>
    /// Reverse of itemKeys, turning product IDs from billing callbacks back into shop indices, e.g.
    /// "coin_pack_02" back to 2; every pair must match an entry there.
    /// </summary>
    private Dictionary<string, int> itemIndices = new Dictionary<string, int>() {
        {"coin_pack_01",1},
        {"coin_pack_02",2},
        {"coin_pack_03",3},
        {"coin_doubler",4}
    };               

    /// <summary>
    /// Subscriptions are added before GoogleIAB.init, so the handlers are registered by the time
    /// billing reports back; Deinitialize removes the same four.
    /// </summary>
    public void Initialize()
    {
        GoogleIABManager.billingSupportedEvent += DORREVIKBillingSupportEvent;
        GoogleIABManager.billingNotSupportedEvent += DORREVIKBillingNOTSupportEvent;
        GoogleIABManager.purchaseSucceededEvent += DORREVIKPurchaseSucceedEvent;
        GoogleIABManager.queryInventorySucceededEvent += DORREVIKQueryInventorySucceededEvent;

        GoogleIAB.init(publickey);
        // In the editor the purchase gate is opened directly, so BuyOnline passes its check even
        // without a billing-supported event.
        if (Application.isEditor)
        {
            isPurchasingIsEnable = true;
        }
    }
    public void Deinitialize()
    {
        GoogleIABManager.billingSupportedEvent -= DORREVIKBillingSupportEvent;
        GoogleIABManager.billingNotSupportedEvent -= DORREVIKBillingNOTSupportEvent;
        GoogleIABManager.purchaseSucceededEvent -= DORREVIKPurchaseSucceedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= DORREVIKQueryInventorySucceededEvent;
    }

    void DORREVIKBillingSupportEvent()
    {
        // Opening the gate and then querying means prices are requested only after billing is
        // known to be available.
        isPurchasingIsEnable = true;
        CheckPrices();
        Debug.Log("Billing is Supported!");
    }
    void DORREVIKBillingNOTSupportEvent(string arg)
    {
        isPurchasingIsEnable = false;

        Debug.Log("Billing is NOT Supported : " + arg);
    }

    void CheckPrices()
    {
        // Copies product IDs into an array in the dictionary's enumeration order; order is
        // irrelevant because results are matched back by product ID.
        string[] itemProductKeys = new string[itemKeys.Keys.Count];
        int count = 0;
        foreach (int key in itemKeys.Keys)
        {
            itemProductKeys[count++] = itemKeys[key];
        }
        GoogleIAB.queryInventory(itemProductKeys);
        Debug.Log("queryInventory operation!");
    }
    /// <summary>
    /// Each returned SKU is stored under its shop index via itemIndices, e.g. a SKU with productId
    /// "coin_pack_03" lands under 3; purchaseList is only counted for the log.
    /// </summary>
    void DORREVIKQueryInventorySucceededEvent(List<GooglePurchase> purchaseList, List<GoogleSkuInfo> purchaseInfos)
    {
        for (int i = 0; i < purchaseInfos.Count; i++)
        {
            int index = itemIndices[purchaseInfos[i].productId];
            itemInfo.Add(index, purchaseInfos[i]);
        }

        Debug.Log("purchaseList : " + purchaseList.Count);
        Debug.Log("purchaseInfos : " + purchaseInfos.Count);
        Debug.Log("Query Succeed : "+ itemInfo.Count);
        
        foreach(int key in itemInfo.Keys)
        {
            Debug.Log(itemInfo[key].description);
        }
    }

    /// <summary>
    /// SKU details by shop index; empty until an inventory query succeeds, so GetIAPProperties
    /// returns an empty dictionary before then.
    /// </summary>
    Dictionary<int, GoogleSkuInfo> itemInfo = new Dictionary<int, GoogleSkuInfo>();

    /// <summary>
    /// Builds a new dictionary on each call, copying only title and price from each cached SKU
    /// under the same index.
    /// </summary>
    public Dictionary<int, PurchaseInfo> GetIAPProperties()
    {
        Dictionary<int, PurchaseInfo> returnlist = new Dictionary<int, PurchaseInfo>();
        foreach (KeyValuePair<int, GoogleSkuInfo> item in itemInfo)
        {
            PurchaseInfo info = new PurchaseInfo() { title = item.Value.title, price = item.Value.price };
            returnlist.Add(item.Key, info);
        }
        return returnlist;
    }
    /// <summary>
    /// Purchase gate for BuyOnline: false until billing support or the editor path sets it, and set
    /// back to false when billing is reported unsupported.
    /// </summary>
    bool isPurchasingIsEnable;
    void DORREVIKPurchaseSucceedEvent(GooglePurchase arg)
    {
        // Only a purchase in the Purchased state credits the player; any other state is only
        // logged.
        if (arg.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
        {
            if (itemIndices.ContainsKey(arg.productId))
            {
                IAPManager.BuyOnlineSucceed(itemIndices[arg.productId]);
            }
            else
            {
                Debug.Log("Purchase Error! : " + arg.productId);
            }
        }
        else
        {
            Debug.Log("Purchase Error! : " + arg.productId);
        }
    }

    /// <summary>
    /// An unknown index logs a failure, while a known index with the gate closed returns silently.
    /// The purchase result arrives later through the purchase-succeeded event, not from this call.
    /// </summary>
    public void BuyOnline(int index)
    {
        if (itemKeys.ContainsKey(index))
        {
            if (isPurchasingIsEnable)
            {
                GoogleIAB.purchaseProduct(itemKeys[index]);
            }
        }
        else
        {
            Debug.Log("Purchase Failed!");
        }
    }
}    
