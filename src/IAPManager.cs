/*
 * Static entry point for the shop, backed by one component that survives scene loads. Awake stores
 * the instance in singleton and adds an IAPAndroid, whose billing is started in OnEnable and
 * detached in OnDisable. The static methods forward online purchases to it and receive the
 * credited result back through BuyOnlineSucceed. Offline purchases trade saved coins for bomb and
 * flip-all counts through PlayerPrefOperations, and index 4 goes to a social purchase. Every
 * static method relies on Awake having run first.
 */
using UnityEngine;
using System.Collections.Generic;
using Scripts.DataLayer;

public class IAPManager : MonoBehaviour
{
    static IAPManager singleton;
    ParticleSystem buyingParticle;
    /// <summary>
    /// Coin costs and item counts for the offline purchases at index 5 (bombs) and index 6
    /// (flip-all).
    /// </summary>
    static int coinForBomb = 5000;
    static int coinForFlipAll = 5000;
    static int bombGainCount = 20;
    static int flipAllGainCount = 20;
    /// <summary>
    /// Coins credited for online packs 1, 2 and 3, read at position index minus one.
    /// </summary>
    static int[] coinGainCount = { 10000, 25000, 60000 };

    IAPAndroid currentIAPAPI;

    /// <summary>
    /// Unity runs Awake before OnEnable, so currentIAPAPI exists by the time Initialize is called;
    /// DontDestroyOnLoad keeps the object and its billing subscriptions across scene loads.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(this);
        singleton = this;
        currentIAPAPI = gameObject.AddComponent<IAPAndroid>();
    }

    void OnEnable()
    {
        currentIAPAPI.Initialize();
    }

    void OnDisable()
    {
        currentIAPAPI.Deinitialize();
    }

    /// <summary>
    /// buyingParticle must be set before an online pack purchase succeeds, because BuyOnlineSucceed
    /// plays it for packs 1 to 3.
    /// </summary>
    public static void SetParticle(ParticleSystem currentParticle)
    {
        singleton.buyingParticle = currentParticle;
    }

    public static Dictionary<int, PurchaseInfo> GetIAPProperties()
    {
        return singleton.currentIAPAPI.GetIAPProperties();
    }

    public static void BuyFromOnlineStore(int index)
    {
        singleton.currentIAPAPI.BuyOnline(index);
    }

    /// <summary>
    /// Adds the pack's coins to the saved score, e.g. pack 2 with a score of 3000 saves 28000. Any
    /// other index, including 4, changes nothing here.
    /// </summary>
    public static void BuyOnlineSucceed(int index)
    {
        if (index == 1)
        {
            Debug.Log("Coin Pack 1 Purchased");
            PlayerPrefOperations.SetTotalScore(PlayerPrefOperations.GetScore() + coinGainCount[0]);
            singleton.buyingParticle.Play();
        }
        else if (index == 2)
        {
            Debug.Log("Coin Pack 2 Purchased");
            PlayerPrefOperations.SetTotalScore(PlayerPrefOperations.GetScore() + coinGainCount[1]);
            singleton.buyingParticle.Play();
        }
        else if (index == 3)
        {
            Debug.Log("Coin Pack 3 Purchased");
            PlayerPrefOperations.SetTotalScore(PlayerPrefOperations.GetScore() + coinGainCount[2]);
            singleton.buyingParticle.Play();
        }
    }

    /// <summary>
    /// Deducts the price only when the balance covers it. For example, 7000 coins buying index 5
    /// leaves 2000 coins and adds 20 saved bombs, while 4000 coins changes nothing.
    /// </summary>
    public static void BuyFromOfflineStore(int index)
    {
        if (index == 5)
        {
            int currentScore = PlayerPrefOperations.GetScore();
            if (currentScore >= coinForBomb)
            {
                PlayerPrefOperations.SetTotalScore(currentScore - coinForBomb);
                PlayerPrefOperations.SavePurchasedBombCount(PlayerPrefOperations.GetPurchasedBombCount() + bombGainCount);
            }
            else
                Debug.Log("Purchased Failed");
        }
        else if (index == 6)
        {
            int currentScore = PlayerPrefOperations.GetScore();
            if (currentScore >= coinForFlipAll)
            {
                PlayerPrefOperations.SetTotalScore(currentScore - coinForFlipAll);
                PlayerPrefOperations.SavePurchasedFlipAllCount(PlayerPrefOperations.GetPurchasedFlipAllCount() + flipAllGainCount);
            }
            else
                Debug.Log("Purchased Failed");
        }
    }

    public static void BuySocialItem(int index)
    {
        if (index == 4)
        {
            DORREVIKSocial.BuyWithFacebook();
        }
    }


    /// <summary>
    /// Uses the same thresholds as BuyFromOfflineStore, so true means that purchase would succeed
    /// at the current score; indices other than 5 and 6 give false.
    /// </summary>
    public static bool CheckAvailability(int index)
    {
        int currentScore = PlayerPrefOperations.GetScore();
        if (index == 6)
        {
            if (currentScore >= coinForFlipAll)
                return true;
            else
                return false;
        }
        else if (index == 5)
        {
            if (currentScore >= coinForBomb)
                return true;
            else
                return false;
        }
        return false;
    }
}
