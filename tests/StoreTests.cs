/*
 * Exercises the store scene opened from Settings: a ring of six items named IAP1 to IAP6 that
 * swipes turn, buy buttons that act only on the item in front, coin purchases behind a confirm
 * dialog, a billing-reported coin pack and a like reward. The helpers find ring items by their
 * name pattern and choose the front item by lowest z, so depth rather than x decides which buy
 * button works. Coins are seeded through the preferences before the store opens, and results are
 * read back from the preferences and from on-screen texts.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StoreTests : Play
    {
        /// <summary>Menu, Settings, Store, with that many coins.</summary>
        void OpenStore(int coins = 0)
        {
            BootToMenu();
            PlayerPrefOperations.SetTotalScore(coins);
            Tap("icon_settings");
            Tap("Store");
            // The store is expected as scene index 7.
            Assert.Equal(7, Application.loadedLevel);
        }

        /// <summary>The items of the ring, IAP1 to IAP6.</summary>
        static GameObject[] Items()
        {
            // The length-4 check keeps only "IAP" plus one character, so longer names that start
            // with IAP, such as a buy button child, are excluded.
            return Engine.objects.Where(o => o.name.Length == 4 && o.name.StartsWith("IAP") && o.activeInHierarchy).ToArray();
        }

        /// <summary>The item nearest the camera.</summary>
        static string Front()
        {
            // Ascending z puts the nearest item first. First throws if the ring is empty.
            return Items().OrderBy(o => o.transform.position.z).First().name;
        }

        static string Message()
        {
            return Component<tk2dTextMesh>("Message").text;
        }

        [Fact]
        public void TheRingShowsSixItemsTheFrontOneLargestAndBrightestAndASwipeTurnsItToTheNext()
        {
            OpenStore(6000);
            // The coin text uses a thousands separator: 6000 shows as "6,000".
            Assert.Equal("6,000", Component<tk2dTextMesh>("Coins").text);
            GameObject[] items = Items();
            Assert.Equal(6, items.Length);
            Assert.Equal("IAP1", Front());
            GameObject front = Find("IAP1");
            Assert.All(items, i => Assert.True(i.transform.localScale.x <= front.transform.localScale.x));
            // IAP4, three steps round the ring from IAP1, is drawn at half alpha.
            Assert.Equal(0.5f, Component<tk2dSprite>("IAP4").color.a, 3);
            // A short leftward swipe turns the ring one step, and after easing IAP2 is both in
            // front and centred at x 0.
            Program.Run("swipe -200 0");
            Program.Wait(3f);
            Assert.Equal("IAP2", Front());
            Assert.Equal(0f, Find("IAP2").transform.position.x, 0);
        }

        [Fact]
        public void BuyOKTakes5000CoinsAndAdds20FlipAlls()
        {
            OpenStore(6000);
            // A long rightward swipe brings IAP6, the neighbour on the other side of IAP1, to the
            // front.
            Program.Run("swipe 2000 0");
            Program.Wait(2f);
            Assert.Equal("IAP6", Front());
            Tap("Buy6");
            Assert.True(Shown("StoreBuy"));
            Assert.Equal("Are you sure\nto Purchase?", Message());
            Tap("BuyOK", 0.5f);
            // Half a second after BuyOK the coins are mid-count, neither the old 6,000 nor the
            // final 1,000. After 1.5 s more they settle at 6000 - 5000.
            string counting = Component<tk2dTextMesh>("Coins").text;
            Assert.NotEqual("6,000", counting);
            Assert.NotEqual("1,000", counting);
            Program.Wait(1.5f);
            Assert.Equal("1,000", Component<tk2dTextMesh>("Coins").text);
            // This item adds 20 flip-alls and leaves the bomb count at zero.
            Assert.Equal(20, PlayerPrefOperations.GetPurchasedFlipAllCount());
            Assert.Equal(0, PlayerPrefOperations.GetPurchasedBombCount());
            Assert.True(Shown("Custom"));
            Assert.Equal("Done!", Message());
            Tap("CloseDialog");
            Assert.False(Shown("Custom"));
        }

        [Fact]
        public void WithoutTheCoinsTheStoreSaysSoAndAnItemNotInFrontDoesNothing()
        {
            // 4999 is one coin short of the 5000 price.
            OpenStore(4999);
            // IAP5 is not in front yet, so its buy button opens no dialog at all.
            Tap("Buy5");
            Assert.False(Shown("StoreBuy") || Shown("Custom"));
            Program.Run("swipe 2000 0");
            Program.Wait(1f);
            Program.Run("swipe 200 0");
            Program.Wait(2f);
            Assert.Equal("IAP5", Front());
            Tap("Buy5");
            Assert.True(Shown("Custom"));
            // Once IAP5 is in front, the shortfall shows the Custom notice, and the coins and
            // bombs stay unchanged.
            Assert.Equal("Not Enough\nCoins?", Message());
            Tap("CloseDialog");
            Assert.False(Shown("Custom"));
            Assert.Equal(4999, PlayerPrefOperations.GetScore());
            Assert.Equal(0, PlayerPrefOperations.GetPurchasedBombCount());
        }

        [Fact]
        public void ACoinPackIsNotPaidUnlessTheBillingReportsAPurchase()
        {
            OpenStore();
            // A coin pack goes to billing rather than coins, and without a reported purchase it
            // prints that it was not paid.
            string asked = Output(() => Tap("Buy1"));
            Assert.Contains("coin_pack_01 was not paid", asked);
            Assert.Equal(0, PlayerPrefOperations.GetScore());
            // A Canceled report plays no particles and adds nothing. A report with the default
            // state adds the pack's 25000 coins.
            Assert.DoesNotContain("particles", Output(() =>
                GoogleIABManager.ReportPurchaseForTest("coin_pack_02", GooglePurchase.GooglePurchaseState.Canceled)));
            Assert.Equal(0, PlayerPrefOperations.GetScore());
            Assert.Contains("particles BuyingParticle", Output(() => GoogleIABManager.ReportPurchaseForTest("coin_pack_02")));
            Assert.Equal(25000, PlayerPrefOperations.GetScore());
        }

        [Fact]
        public void TheFacebookLikeOpensThePageAdds1000CoinsAndLeavesTheRing()
        {
            OpenStore();
            Program.Run("swipe -2000 0");
            Program.Wait(1f);
            Program.Run("swipe -2000 0");
            Program.Wait(2f);
            Assert.Equal("IAP4", Front());
            // The like item opens the page and stays in the store scene. It also credits 1000
            // coins and removes IAP4, leaving five items.
            Assert.Contains("OpenURL http://www.facebook.com/", Output(() => Tap("Buy4")));
            Assert.Equal(7, Application.loadedLevel);
            Assert.Equal(1000, PlayerPrefOperations.GetScore());
            Assert.Null(Find("IAP4"));
            Assert.Equal(5, Items().Length);
        }

        [Fact]
        public void BackAndTheBackKeyReturnToTheMenu()
        {
            OpenStore();
            Tap("Back");
            Assert.Equal(GameConfig.menuLevelName, Application.loadedLevelName);
            Tap("icon_settings");
            Tap("Store");
            // The back command returns to the menu just as the on-screen Back button does.
            Program.Run("back");
            Program.Wait(1f);
            Assert.Equal(GameConfig.menuLevelName, Application.loadedLevelName);
        }
    }
}
