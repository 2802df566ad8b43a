using System.Linq;
using Newtonsoft.Json.Linq;
using RC;
using RC.Currency;
using RC.RoverPart;
using RC.UI;
using Stubs.Servers;
using UnityEngine;
using Xunit;
using PT = RC.CoreDataShop.PartType;

namespace Tests.Construction
{
    /// <summary>
    /// The build screen, driven by typed commands. The profile has raced (so the build
    /// screen stays up: the first race starts by itself); it owns the starter rover.
    /// </summary>
    public class ConstructionTests
    {
        private static BtnPartSlot Slot(int i, int j) => Host.Game.Find("BtnPartSlot_" + i + "_" + j).GetComponent<BtnPartSlot>();

        private static int Count(PT type) => Host.Game.Find("BtnPart_" + type).GetComponent<BtnPart>().countOfParts;

        /// <summary>
        /// A cell with nothing saved is null and reads as None.
        /// </summary>
        private static PT Saved(int i, int j) => CoreData.CarConstructor.ConstructionZone[i, j]?.ObjectType ?? PT.None;

        [Fact]
        public void BuildScreenLaysOutGridAndTrayWithCountsAndLocks()
        {
            // The config locks the wheel on Earth, the planet PlayBtn opens.
            JObject config = JObject.Parse(LocalServers.Config);
            config["Planets"].First(p => (string)p["levelName"] == "Earth")["excludeParts"] = new JArray("wheel_base");
            // The setup callback changes the config before the build screen reads it, so the
            // wheel's lock is in place when the tray is built.
            Harness.StartInBuild(() => LocalServers.Config = config.ToString());
            GamePartData.AddNewPart(PT.box_base);
            string screen = Harness.Run("screen");

            // The grid has 50 cells; these tests use rows up to 4 and columns up to 9.
            Assert.Equal(50, screen.Split(", ").Count(n => n.StartsWith("BtnPartSlot_")));
            Assert.Contains("text  Count: 1", screen);
            Assert.Equal(new[] { "BtnPart_box_base", "BtnPart_battery_base", "BtnPart_wheel_base" }, screen.Split(", ").Where(n => n.StartsWith("BtnPart_")));
            // The starter rover has its cabin at 2_4 and a box at 2_6.
            Assert.Equal(PT.cabin, Slot(2, 4).CurrentPartType);
            Assert.Equal(PT.box_base, Slot(2, 6).CurrentPartType);
            Assert.True(Host.Game.Find("BtnPart_wheel_base/Locked").activeSelf);
            Assert.False(Host.Game.Find("BtnPart_box_base").transform.Find("Locked").gameObject.activeSelf);
        }

        [Fact]
        public void DraggingATrayPartOntoTheGridPlacesAndSavesIt()
        {
            Harness.StartInBuild();
            GamePartData.AddNewPart(PT.box_base);
            Harness.Run("drag BtnPart_box_base BtnPartSlot_3_6", "wait 0.5");
            // The single box added above is used up, so the tray shows 0.
            Assert.Equal(0, Count(PT.box_base));
            Assert.Equal(PT.box_base, Slot(3, 6).CurrentPartType);
            Assert.Equal(PT.box_base, Saved(3, 6));
            Assert.DoesNotContain("BtnUpgrade", Harness.Run("screen"));

            // The cabin's cell refuses it: the part flies back to the tray.
            GamePartData.AddNewPart(PT.box_base);
            Harness.Run("drag BtnPart_box_base BtnPartSlot_2_4", "wait 0.5");
            // Refused, the box returns to the tray, so the count goes back up to 1.
            Assert.Equal(1, Count(PT.box_base));
            Assert.Equal(PT.cabin, Slot(2, 4).CurrentPartType);
        }
    
        [Fact]
        public void PlacedPartsMoveOffTheGridAndTurn()
        {
            Harness.StartInBuild();
            Harness.Run("drag BtnPartSlot_2_6 BtnPartSlot_3_7", "wait 0.5");
            Assert.Equal(PT.None, Slot(2, 6).CurrentPartType);
            Assert.Equal(PT.box_base, Slot(3, 7).CurrentPartType);
            Assert.Equal(PT.None, Saved(2, 6));

            Harness.Run("drag BtnPartSlot_3_7 BtnClear", "wait 0.5");
            Assert.Equal(PT.None, Slot(3, 7).CurrentPartType);
            // Dropping on BtnClear returns the part to the tray.
            Assert.Equal(1, Count(PT.box_base));

            // A lone wheel turns when tapped; one dropped beside the battery turns to face it.
            Harness.Run("drag BtnPartSlot_1_6 BtnPartSlot_0_0", "tap BtnPartSlot_0_0");
            // One tap turns a wheel by 90 degrees.
            Assert.Equal(90f, Slot(0, 0).GetRotatePosition);
            Harness.Run("drag BtnPartSlot_0_0 BtnPartSlot_2_2", "wait 0.5");
            Assert.Equal(PT.wheel_base, Slot(2, 2).CurrentPartType);
            // A wheel dropped beside the battery ends at 270 degrees, not the 90 it had before.
            Assert.Equal(270f, Slot(2, 2).GetRotatePosition);
        }
    
        [Fact]
        public void TheCabinMovesWithItsPilotAndTheZoneClearsAfterYes()
        {
            Harness.StartInBuild();
            // The cabin covers two cells. Dragging its second cell, 2_5, moves both cells to 0_7
            // and 0_8, and the pilot goes with it.
            Harness.Run("drag BtnPartSlot_2_5 BtnPartSlot_0_7", "wait 0.5");
            Assert.Equal(PT.cabin, Slot(0, 7).CurrentPartType);
            Assert.Equal(PT.cabin, Slot(0, 8).CurrentPartType);
            Assert.Equal(PT.None, Slot(2, 4).CurrentPartType);
            Assert.Equal("BtnPartSlot_0_7", Host.Game.Find("Pilot").transform.parent.name);

            Harness.Run("tap BtnClear");
            Assert.Contains("Question: RESET_MESSAGE", Harness.Run("screen"));
            Harness.Run("tap BtnYes", "wait 0.5");
            // After Yes, every starter part except the cabin goes back to the tray (1 box, 1
            // battery, 2 wheels), and the cabin returns to 2_4.
            Assert.Equal(new[] { 1, 1, 2 }, new[] { Count(PT.box_base), Count(PT.battery_base), Count(PT.wheel_base) });
            Assert.Equal(PT.cabin, Slot(2, 4).CurrentPartType);
            Assert.Equal(PT.None, Slot(2, 6).CurrentPartType);
            Assert.Equal(PT.None, Saved(2, 6));
        }

        [Fact]
        public void TheCentreOfMassArrowsFollowTheLayout()
        {
            Harness.StartInBuild();
            // The arrow positions are read before the move. Moving the part at 1_3 to 4_9 must
            // push both arrows higher along their axes.
            float x = Host.Game.Find("ArrowX").transform.localPosition.x, y = Host.Game.Find("ArrowY").transform.localPosition.y;
            Harness.Run("drag BtnPartSlot_1_3 BtnPartSlot_4_9", "wait 0.5");
            Assert.True(Host.Game.Find("ArrowX").transform.localPosition.x > x);
            Assert.True(Host.Game.Find("ArrowY").transform.localPosition.y > y);
        }

        [Fact]
        public void UpgradingAPartCostsCoinsOrShowsTheMessageBox()
        {
            Harness.StartInBuild();
            CurrencyManager.SetMoney(30, CurrencyType.COINS);
            Harness.Run("tap BtnPart_box_base");
            string screen = Harness.Run("screen");
            Assert.Contains("PartName: PART_Frame", screen);
            Assert.Contains("UpgradeLevel: UPGRADE: 1/", screen);
            Assert.True(Host.Game.Find("BtnPart_box_base/UpgradeBadge").activeSelf);

            Harness.Run("tap BtnUpgrade");
            // Starting from 30 coins, a balance of 5 means this upgrade cost 25.
            Assert.Equal(5, CurrencyManager.GetCurrency(CurrencyType.COINS).Balance);
            Assert.Equal(2, PlayerPrefs.GetInt("PropPart_" + (int)PT.box_base));
            Assert.Contains("UpgradeLevel: UPGRADE: 2/", Harness.Run("screen"));
            Assert.False(Host.Game.Find("BtnPart_box_base").transform.Find("UpgradeBadge").gameObject.activeSelf);

            Harness.Run("tap BtnUpgrade");
            // With 5 coins left the second upgrade cannot be paid for, so the level stays at 2.
            Assert.Equal(2, GamePartData.GetPartLevel(PT.box_base));
            Assert.Contains("MessageText: You_need_more", Harness.Run("screen"));
        }

        [Fact]
        public void TheGarageBuysASlotSavesTheRoverAndLoadsItBack()
        {
            Harness.StartInBuild();
            CurrencyManager.SetMoney(2000, CurrencyType.COINS);
            Harness.Run("tap BtnGarage", "wait 0.2");
            Assert.Contains("SlotPrice: 1500", Harness.Run("screen"));
            Harness.Run("tap GarageSlot1/BtnBuy");
            // The slot costs 1500, so 2000 leaves 500.
            Assert.Equal(500, CurrencyManager.GetCurrency(CurrencyType.COINS).Balance);
            Harness.Run("tap GarageSlot1/BtnSave", "tap BtnYes", "wait 0.2");
            Assert.True(PlayerPrefs.HasKey("ConstructionZoneSlot1"));
            Assert.DoesNotContain("GarageSlot1", string.Join(",", Engine.Components<GarageSlot>(false).Select(g => g.name)));

            Harness.Run("drag BtnPartSlot_2_6 BtnClear", "wait 0.5");
            Assert.Equal(PT.None, Slot(2, 6).CurrentPartType);
            Harness.Run("tap BtnGarage", "wait 0.2", "tap GarageSlot1/BtnLoad", "tap BtnYes", "wait 0.5");
            Assert.Equal(PT.box_base, Slot(2, 6).CurrentPartType);
            // The box cleared to the tray is put back on the grid by the load, so the tray is
            // empty again.
            Assert.Equal(0, Count(PT.box_base));
        }

        /// <summary>
        /// After the tutorial race the build screen shows its two hints once, the first on top;
        /// closing the second starts the forced profile sync.
        /// </summary>
        [Fact]
        public void TheHintsAfterTheTutorialShowOnceAndClosingTheSecondSyncsTheProfile()
        {
            Harness.StartInBuild(() =>
            {
                Social.AllowSignIn("Tester", "g1234567");
                PlayerPrefs.DeleteKey("splashTutorial_1");
                PlayerPrefs.DeleteKey("splashTutorial_2");
            });
            // The second hint is the one on top first.
            Assert.True(Host.Game.Find("SplashTutorial_2").activeSelf);
            Harness.Run("tap SplashTutorial_1/menuUIItem", "wait 0.5");
            // Closing the first hint must not sync the profile.
            Assert.Empty(LocalServers.Profiles);
            Harness.Run("tap SplashTutorial_2/menuUIItem");
            // The sign-in id g1234567 is stored under the key G:1234567.
            Assert.True(Harness.Until(() => LocalServers.Profiles.ContainsKey("G:1234567")));
            // Back on the build screen after another race, the hints do not show again.
            Assert.DoesNotContain("menuUIItem", Harness.Run("tap BtnMainMenu", "wait 3", "tap PlayBtn", "wait 2", "screen"));
        }

        /// <summary>
        /// A splash that hides the stack, as the stop-ads offer after the build screen's
        /// interstitial does, opens over the hints.
        /// </summary>
        [Fact]
        public void TheStopAdsOfferOpensOverTheHints()
        {
            Harness.StartInBuild(() =>
            {
                PlayerPrefs.DeleteKey("splashTutorial_1");
                PlayerPrefs.DeleteKey("splashTutorial_2");
            });
            SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.StopADSOffer);
            Assert.Contains("titleText: Stop_ADS", Harness.Run("wait 1", "screen"));
        }

        /// <summary>
        /// From the config's race count (8) the build screen asks for a rating; each refusal is
        /// counted and at the third the question stops.
        /// </summary>
        [Fact]
        public void TheRateMeQuestionLeadsToAReviewAndStopsAtTheThirdRefusal()
        {
            Harness.StartInBuild(() =>
            {
                // Eight races is the config's threshold. Two earlier refusals mean the next
                // refusal is the third.
                PlayerPrefs.SetInt("countOfRacing", 8);
                PlayerPrefs.SetInt("countOfClosingRateMeSplash", 2);
            });
            Assert.Contains("titleText: Like_the_game", Harness.Run("screen"));
            Assert.Contains("titleText: Review", Harness.Run("tap firstBtn", "screen"));
            Harness.Run("tap secondBtn", "wait 0.5");
            Assert.Equal(3, CoreData.MainData.CountOfClosingRateMeSplash);
            // After the third refusal the question does not return after the next race.
            Assert.DoesNotContain("Like_the_game", Harness.Run("tap BtnMainMenu", "wait 3", "tap PlayBtn", "wait 2", "screen"));
        }
    }
}
