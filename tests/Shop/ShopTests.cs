using Host;
using RC;
using RC.Currency;
using RC.RoverPart;
using RC.UI;
using Stubs.Servers;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using PT = RC.CoreDataShop.PurchaseType;

namespace Tests.Shop
{
    /// <summary>
    /// The shop and economy jobs, typed as a player would on the build screen (the
    /// shop button) or in the menu. Wallets are seeded through the currency API before the start.
    /// </summary>
    public class ShopTests
    {
        /// <summary>
        /// Coins and Crystals read the live balance on every access, so an assert placed after a
        /// Run sees what that run changed.
        /// </summary>
        private static int Coins => CurrencyManager.GetCurrency(CurrencyType.COINS).Balance;

        private static int Crystals => CurrencyManager.GetCurrency(CurrencyType.CRYSTALS).Balance;

        /// <summary>Starts with this wallet and goes to the build screen.</summary>
        private static void Enter(int coins, int crystals)
        {
            // The wallet is set inside the start callback, so the build screen opens with these
            // balances already in place.
            Harness.StartInBuild(() =>
            {
                CurrencyManager.SetMoney(coins, CurrencyType.COINS);
                CurrencyManager.SetMoney(crystals, CurrencyType.CRYSTALS);
            });
        }

        [Fact]
        public void CategoryHubOpensPartsAndEquipmentShops()
        {
            Enter(1000, 0);
            string hub = Harness.Run("tap BtnShop", "wait 1", "screen");
            Assert.Contains("Category_wheels", hub);
            Assert.Contains("Category_coins", hub);
            Assert.Contains("Equipment_181", Harness.Run("tap Category_cockpits", "wait 1", "screen"));
            string parts = Harness.Run("tap btnReturn", "wait 1", "tap Category_frames", "wait 1", "screen");
            Assert.Contains("Part_box_base", parts);
            // The leading space keeps this check from matching longer names that end in
            // Part_wheel_base, such as a BtnPart_ button.
            Assert.DoesNotContain(" Part_wheel_base", parts);
            Assert.DoesNotContain("Equipment_181", parts);
        }

        [Fact]
        public void BuyPartWithCoinsThenCrystalsForShortCoins()
        {
            Enter(500, 30);
            string shop = Harness.Run("tap BtnShop", "wait 1", "tap Category_wheels", "wait 1", "tap Part_wheel_roller", "wait 1", "screen");
            // From 500 coins, 350 are left, so the roller costs 150.
            Assert.Equal(350, Coins);
            Assert.Contains("stateText: 1/4", shop);
            Assert.Contains("BtnPart_wheel_roller", shop);
            Assert.Equal(1, GamePartData.GetCountOfPart(CoreDataShop.PartType.wheel_roller));

            // 600 coins for the sport wheel: 250 short, the box offers crystals for them.
            Assert.Contains("MessageText: You_need_more_N_to_purchase_this", Harness.Run("tap Part_wheel_sport", "wait 1", "screen"));
            // BtnOk accepts the crystal offer. The part arrives and crystals fall below 30, but
            // the exact amount is not pinned.
            Harness.Run("tap BtnOk", "wait 1");
            Assert.Equal(1, GamePartData.GetCountOfPart(CoreDataShop.PartType.wheel_sport));
            Assert.True(Crystals < 30);
        }

        [Fact]
        public void EquipmentShopBuysAndActivatesCockpits()
        {
            Enter(0, 200);
            Harness.Run("tap BtnShop", "wait 1", "tap Category_cockpits", "wait 1", "tap Equipment_200", "wait 1");
            // From 200 crystals, 50 are left, so Equipment_200 costs 150.
            Assert.Equal(50, Crystals);
            Assert.Contains(200, CoreDataShop.ListPurchasedEquipmentId);
            Assert.Equal(200, CoreDataShop.ActiveEquipmentPack[CoreDataShop.EquipmentPackType.cockpit]);

            // The owned starting cockpit is activated for free; the black one goes back to owned.
            string screen = Harness.Run("tap Equipment_90", "wait 1", "screen");
            Assert.Equal(90, CoreDataShop.ActiveEquipmentPack[CoreDataShop.EquipmentPackType.cockpit]);
            // Switching to an owned cockpit costs nothing, so the balance stays at 50.
            Assert.Equal(50, Crystals);
            // The trailing newline pins the exact label EQUIP, so this check cannot match
            // EQUIPPED.
            Assert.Contains("stateText: EQUIP\n", screen);
            Assert.Contains("stateText: EQUIPPED", screen);
        }

        [Fact]
        public void TutorialOpensOnceAfterFirstPurchase()
        {
            Enter(1000, 0);
            Harness.Run("tap BtnShop", "wait 1", "tap Category_wheels", "wait 1", "tap Part_wheel_roller", "wait 1");
            Assert.Equal(1, PlayerPrefs.GetInt("IsTutorialBuyNewDetail"));
            Harness.Run("tap btnReturn", "wait 1");
            // Leaving the parts list alone does not show the splash. Only the second return, out
            // of the shop, does that and moves the flag from 1 to 2.
            Assert.False(TutorialMenuSplash.TutorialSplashWasActive);
            Harness.Run("tap btnReturn", "wait 1");
            Assert.Equal(2, PlayerPrefs.GetInt("IsTutorialBuyNewDetail"));
            Assert.True(TutorialMenuSplash.TutorialSplashWasActive);
            // After it is dismissed, entering and leaving the shop again must not bring the splash
            // back.
            Harness.Run("tap ShopTutorial/menuUIItem", "wait 1", "tap BtnShop", "wait 1", "tap btnReturn", "wait 1");
            Assert.False(TutorialMenuSplash.TutorialSplashWasActive);
        }

        [Fact]
        public void InAppPacksGrantNothingUnpaidAndOncePaid()
        {
            Enter(0, 0);
            // The carbon cockpit's card opens the carbon pack; the store declines, the buttons return.
            string pack = Harness.Run("tap BtnShop", "wait 1", "tap Category_cockpits", "wait 1", "tap Equipment_242", "wait 1", "screen");
            Assert.Contains("priceWithoutUpgradeTextMesh: $0.99", pack);
            // A declined purchase leaves the buy button on screen and grants neither the equipment
            // nor crystals.
            Assert.Contains("buyButtonWithoutUpgrade", Harness.Run("tap buyButtonWithoutUpgrade", "wait 1", "screen"));
            Assert.Empty(CoreDataShop.ListPurchasedEquipmentId.FindAll(id => id == 242));
            Assert.Equal(0, Crystals);

            // Without NextPurchaseSucceeds the crystal pack grants nothing.
            Harness.Run("tap btnClose", "wait 1", "tap btnReturn", "wait 1", "tap Category_coins", "wait 1", "tap CRYSTAL_PACK/button", "wait 1");
            Assert.Equal(0, Crystals);
            StandInStore.NextPurchaseSucceeds = true;
            Harness.Run("tap CRYSTAL_PACK/button", "wait 1", "tap CRYSTAL_PACK/button", "wait 1");
            // This compares with the pack's configured amount, not a literal. Two taps still yield
            // exactly one pack.
            Assert.Equal(CoreDataShop.Purchases[PT.CRYSTAL_PACK].GameCurrency.Money, Crystals);
        }

        [Fact]
        public void APaidCarbonPackGrantsItsPartsAndEquipmentNotCrystals()
        {
            Enter(0, 0);
            StandInStore.NextPurchaseSucceeds = true;
            Harness.Run("tap BtnShop", "wait 1", "tap Category_cockpits", "wait 1", "tap Equipment_242", "wait 1", "tap buyButtonWithoutUpgrade", "wait 1");
            Assert.Equal(0, Crystals);
            Assert.Equal(2, GamePartData.GetCountOfPart(CoreDataShop.PartType.box_carbon));
            // The pack opened from Equipment_242 grants Equipment_248 and two carbon boxes.
            Assert.Contains(248, CoreDataShop.ListPurchasedEquipmentId);
            Assert.Contains("BtnPart_box_carbon", Harness.Run("tap btnClose", "wait 1", "tap btnReturn", "wait 1", "screen"));
        }

        [Fact]
        public void RewardedVideoGivesCrystalsAndStopAdsBlocksAdsForThreeHours()
        {
            Enter(0, 0);
            int reward = CoreDataShop.Purchases[PT.WATCH_VIDEO_CRYSTAL].GameCurrency.Money;
            Harness.Run("tap BtnShop", "wait 1", "tap Category_coins", "wait 1", "tap WATCH_VIDEO_CRYSTAL/button", "wait 3");
            Assert.Equal(reward, Crystals);

            // The offer comes after every few interstitials (BuildAreaUIView); opened here as there.
            Harness.Run("tap btnClose", "wait 1", "tap btnReturn", "wait 1");
            SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.StopADSOffer);
            Harness.Run("wait 1", "tap btnWatchVideo", "wait 1", "tap btnWatchVideo", "wait 3");
            Assert.True(GlobalTimeCounter.AlarmIsActive("BlockAd"));
            // Three hours is 10800 seconds. The 10700 lower bound allows up to 100 seconds of
            // elapsed time before the check.
            Assert.InRange(GlobalTimeCounter.GetLeftTime("BlockAd"), 10700f, 10800f);
        }

        [Fact]
        public void CouponDeepLinkGrantsItsRewardOnce()
        {
            Harness.StartInMenu();
            // A shipped coupon (stubs/servers/coupons.json), in the app's own link scheme, as the
            // handler reads it.
            string link = "link " + typeof(DeepLinkingHandler).GetField("protocol", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null) + "coupon/GIFT50";
            int before = Crystals;
            Harness.Run(link);
            // The balance is polled because the grant follows a reply from the coupon host.
            Harness.Until(() => Crystals != before);
            Assert.Contains("rewardText: 50", Harness.Run("wait 1", "screen"));
            Assert.Equal(before + 50, Crystals);

            Harness.Run("tap btnOk", "wait 1", link);
            Assert.Contains("messageText: Already_used_this_coupon", Harness.Run("wait 1", "screen"));
            Assert.Equal(before + 50, Crystals);
            // The second use is refused without a second request to the coupon host.
            Assert.Single(LocalServers.Requests.FindAll(r => r.Host == "coupons.example"));
        }
    }
}
