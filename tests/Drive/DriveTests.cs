using System.Linq;
using RC;
using RC.Currency;
using RC.RoverPart;
using Xunit;
using PT = RC.CoreDataShop.PartType;

namespace Tests.Drive
{
    /// <summary>
    /// Play on the plain level scene (issue 13), from the menu's PlayBtn (Earth), driven by typed
    /// commands. The starter rover:
    /// cabin at 2_4, battery 2_3, frame 2_6, wheels 1_3 and 1_6; the track has a checkpoint at
    /// x 40, a battery at x 70 and the finish flag at x 100 (50 m).
    /// </summary>
    public class DriveTests
    {
        [Fact]
        public void PlayBuildsTheRoverJoinedFromTheCabinAndRefusesOneWithoutEnergy()
        {
            Harness.StartInBuild();
            Harness.Run("drag BtnPartSlot_2_3 BtnClear", "wait 0.5", "tap BtnPlay", "wait 0.5");
            Assert.Contains("ConstructorMessageText: Need_attach_energy_module", Harness.Run("screen"));
            Assert.NotEqual(CoreData.GameState.gameRuning, CoreData.gameState);

            Harness.Run("drag BtnPart_battery_base BtnPartSlot_2_3", "wait 0.5", "tap BtnPlay", "wait 1");
            Assert.Equal(CoreData.GameState.gameRuning, CoreData.gameState);
            Assert.Equal(new[] { 1, 1, 1, 2 }, new[] { PT.cabin, PT.battery_base, PT.box_base, PT.wheel_base }.Select(RoverImpact.GetCountOfActivePart));
            Assert.All(RoverImpact.AllRoverParts, p => Assert.True(p.Properties.SpecialPhysics.PartIsEnable && p.PartIndex > 0));
            // The rover stands on the ground: the cabin is the walk's start and holds its two neighbours.
            Assert.Equal(1, Host.Game.Find("cabin(Clone)").GetComponent<RC.CarElement.Part>().PartIndex);
            Assert.InRange(CarBlackBox.cabinTransformPosition.y, -1f, 1f);
            Assert.Contains("BtnForward", Harness.Run("screen"));
        }

        [Fact]
        public void HoldingForwardDrivesTheRoverAndTheGaugesFollow()
        {
            Harness.StartInBuild();
            Harness.Run("tap BtnPlay", "wait 1");
            float icon = Host.Game.Find("MinimapRover").transform.localPosition.x;
            Harness.Run("hold BtnForward 8");
            Assert.True(CoreData.CurrentLevel.mileage > 20f, "mileage " + CoreData.CurrentLevel.mileage);
            Assert.True(CarBlackBox.cabinTransformPosition.x > 40f);
            Assert.NotEqual(110f, Host.Game.Find("Voltmeter/Needle").transform.localEulerAngles.z, 0);
            Assert.True(Host.Game.Find("MinimapRover").transform.localPosition.x != icon);
            // Past the checkpoint the rover is in the battery's region: the indicator counts down to it.
            Assert.Matches(@"BatteryDistance: [0-2]?\dM", Harness.Run("screen"));
        }

        [Fact]
        public void TheCabinAndWheelsSpendTheBatteryAndAnEmptyRoverEndsTheRun()
        {
            Harness.StartInBuild();
            Harness.Run("tap BtnPlay", "wait 1");
            float idle = CoreData.CurrentLevel.energy;
            Assert.InRange(idle, 95f, 100f);
            Assert.Equal(100f, CoreData.CurrentLevel.energyRealLimit);
            Harness.Run("hold BtnForward 1");
            Assert.True(idle - CoreData.CurrentLevel.energy > 3f, "energy " + CoreData.CurrentLevel.energy);

            CoreData.CurrentLevel.energy = 1f;
            Harness.Run("hold BtnForward 1", "wait 5");
            Assert.Equal(CoreData.GameState.fuelEmpty, CoreData.gameState);
            string screen = Harness.Run("screen");
            Assert.Contains("Header#73", screen);
            Assert.Matches(@"DistanceText: \d+m", screen);
        }

        [Fact]
        public void ReleasingTheJetDropsItAndTheActivePartCountFalls()
        {
            Harness.StartInBuild(() => CoreDataSaver.SavePart(PT.jet, 1));
            Harness.Run("drag BtnPart_jet BtnPartSlot_2_7", "wait 0.5", "tap BtnPlay", "wait 1");
            Assert.Equal(1, RoverImpact.GetCountOfActivePart(PT.jet));
            float x = CarBlackBox.cabinTransformPosition.x;
            Harness.Run("hold BtnJet 1", "wait 0.5");
            Assert.True(CarBlackBox.cabinTransformPosition.x > x + 0.5f);
            Assert.Equal(0, RoverImpact.GetCountOfActivePart(PT.jet));
            // The dropped jet's debris lies in the car container.
            Assert.Equal("CarContainer", Host.Game.Find("Broken").transform.parent.name);
            Assert.DoesNotContain("BtnJet", Harness.Run("screen"));
            Assert.True(CoreData.CurrentLevel.anyPartWasBroken);
        }

        [Fact]
        public void TheFinishFlagEndsTheLevelWithItsRewardSaved()
        {
            Harness.StartInBuild();
            int coins = CurrencyManager.GetCurrency(CurrencyType.COINS).Balance;
            Harness.Run("tap BtnPlay", "wait 1", "hold BtnForward 15", "wait 8");
            Assert.Equal(CoreData.GameState.finish, CoreData.gameState);
            string screen = Harness.Run("screen");
            Assert.Contains("Header#178", screen);
            // Earth's first-finish award in the config: 500 coins.
            Assert.Contains("RewardText: +500", screen);
            Assert.Equal(coins + 500, CurrencyManager.GetCurrency(CurrencyType.COINS).Balance);
            Assert.Equal(1, CoreData.AllLevel[1].TotalFinishLevelCount);
            Assert.True(ExperienceManager.Experience > 0);
        }
    }
}
