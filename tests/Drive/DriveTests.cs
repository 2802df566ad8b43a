using System;
using System.Collections.Generic;
using System.Linq;
using RC;
using RC.Currency;
using Newtonsoft.Json.Linq;
using RC.RoverPart;
using Stubs.Servers;
using UnityEngine;
using Xunit;
using PT = RC.CoreDataShop.PartType;

namespace Tests.Drive
{
    /// <summary>
    /// Play on the plain level scene, from the menu's PlayBtn (Earth), driven by typed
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
            float oneWheel = 0f;
            Action<int, float> report = (id, power) => oneWheel = Math.Max(oneWheel, power);
            RC.CarElement.PartSPhWheel.WheelPowerActive += report;
            Harness.Run("hold BtnForward 8");
            RC.CarElement.PartSPhWheel.WheelPowerActive -= report;
            // Both wheels drive: the voltmeter follows their summed power, more than one wheel gives.
            Assert.True((float)Host.Build.Get(Host.Game.Find("Voltmeter").GetComponent<Voltmeter>(), "powerCahce") > oneWheel);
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
            Harness.Run("hold BtnForward 0.5");
            Assert.Equal(CoreData.GameState.fuelEmpty, CoreData.gameState);
            // Empty, the controls no longer drive: the rover only rolls on.
            float speed = CarBlackBox.exactSpeed;
            Harness.Run("hold BtnForward 1", "wait 4");
            Assert.True(CarBlackBox.exactSpeed <= speed, "speed " + CarBlackBox.exactSpeed);
            string screen = Harness.Run("screen");
            Assert.Contains("Header#73", screen);
            Assert.Matches(@"DistanceText: \d+m", screen);
        }

        [Fact]
        public void TheDynamoWheelRefillsTheBatteryAsItTurns()
        {
            Harness.StartInBuild(() => CoreDataSaver.SavePart(PT.wheel_carbon_generator, 1));
            Harness.Run("drag BtnPart_wheel_carbon_generator BtnPartSlot_1_4", "wait 0.5", "tap BtnPlay", "wait 1");
            int refills = 0;
            for (int i = 0; i < 8; i++)
            {
                float before = CoreData.CurrentLevel.energy;
                Harness.Run("hold BtnForward 0.5");
                refills += CoreData.CurrentLevel.energy > before ? 1 : 0;
            }
            Assert.True(refills >= 2, "refills " + refills);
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
        public void TheClickLootAndFinishPlayTheirEffectsAndTheDriveLogsNoException()
        {
            Harness.StartInBuild();
            List<LogType> log = new List<LogType>();
            Application.logMessageReceived += (text, stack, type) => log.Add(type);
            Func<string> clips = () => string.Join(",", Engine.Components<AudioSource>(true).Where(s => s.clip != null).Select(s => s.clip.name));
            Harness.Run("tap BtnPlay", "wait 0.1");
            Assert.Contains("Click_base", clips());
            Harness.Run("hold BtnForward 10");
            Assert.Contains("Loot_battary", clips());
            Harness.Run("hold BtnForward 4");
            Assert.Contains("UI_LevelEndFinish", clips());
            Assert.DoesNotContain(LogType.Exception, log);
        }

        [Fact]
        public void TheWheelsOnTheGroundCountNoFlightTimeAndAJumpCountsItsAirTime()
        {
            Harness.StartInBuild();
            Harness.Run("tap BtnPlay", "wait 1", "hold BtnForward 4");
            // Only the drop of the rover's start is in the air.
            Assert.InRange(CoreData.CurrentLevel.flightTime, 0f, 0.6f);
            foreach (Rigidbody2D body in Engine.Components<Rigidbody2D>(false).Where(b => b.GetComponentInParent<RC.CarElement.Part>() != null))
            {
                body.transform.position += new Vector3(0f, 6f, 0f);
            }
            Harness.Run("wait 2");
            Assert.InRange(CoreData.CurrentLevel.flightTime, 0.9f, 1.5f);
        }

        [Fact]
        public void TheSavedRoverIsBuiltAgainAtTheNextStartAndReachesTheFlag()
        {
            // A new profile starts in the tutorial's race (mission 19), which saves the rover.
            Harness.Start(Harness.TournamentSeen);
            Harness.Run("tap menuUIItem", "hold BtnForward 15", "wait 3");
            Assert.Equal(CoreData.GameState.finish, CoreData.gameState);

            Harness.Restart();
            Harness.Run("key Escape", "wait 6", "tap PlayBtn", "wait 2", "tap BtnPlay", "wait 1", "hold BtnForward 15");
            Assert.Equal(1, RoverImpact.GetCountOfActivePart(PT.cabin));
            Assert.Equal(CoreData.GameState.finish, CoreData.gameState);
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
            // Video recording is switched off in this build (CoreDataOptions), so no share button.
            Assert.DoesNotContain("BtnShareVideo", screen);
            Assert.Equal(coins + 500, CurrencyManager.GetCurrency(CurrencyType.COINS).Balance);
            Assert.Equal(1, CoreData.AllLevel[1].TotalFinishLevelCount);
            Assert.True(ExperienceManager.Experience > 0);
        }
    
        [Fact]
        public void DrivingOffTheTrackEndsTheRunPastTheCriticalAltitudeWithACoinsOffer()
        {
            Harness.StartInBuild();
            int coins = CurrencyManager.GetCurrency(CurrencyType.COINS).Balance;
            // Backwards off the ground's start (x -40): below the level's bottom (-20) for 2 s.
            Harness.Run("tap BtnPlay", "wait 1", "hold BtnBack 12");
            Assert.Equal(CoreData.GameState.criticalAltitude, CoreData.gameState);
            string screen = Harness.Run("wait 6", "screen");
            Assert.Contains("Header#72", screen);
            Assert.Contains("AdText: GET_FREE_COINS | 100‰", screen);
            Harness.Run("tap BtnWatchVideo", "wait 1");
            Assert.Equal(coins + 100, CurrencyManager.GetCurrency(CurrencyType.COINS).Balance);
        }

        /// <summary>Leaves the cabin 0.05 energy to spend: the level-end splash is up 5 s later.</summary>
        private static string RunDry()
        {
            CoreData.CurrentLevel.energy = 0.05f;
            return Harness.Run("wait 5", "screen");
        }

        [Fact]
        public void ACheckpointRestartRebuildsTheRoverThereFreeThenForCrystalsOrAnAd()
        {
            Harness.StartInBuild(() => CurrencyManager.SetMoney(7, CurrencyType.CRYSTALS));
            // Past the checkpoint rolling at 4.5 m/s: the splash (which stops loot) opens before the battery.
            Harness.Run("tap BtnPlay", "wait 1", "hold BtnForward 3", "wait 9");
            float saved = CheckPoint.LastTakenCheckpoint.checkpointSettings.energy;
            string screen = RunDry();
            Assert.Matches("CountdownText: (10|9|8)\r?\n", screen);
            Assert.Contains("BtnCheckpointCrystalsText: FREE", screen);

            Harness.Run("tap BtnCheckpointCrystals", "wait 1");
            Assert.Equal(CoreData.GameState.gameRuning, CoreData.gameState);
            Assert.InRange(CarBlackBox.cabinTransformPosition.x, 39.5f, 40.5f);
            Assert.InRange(CarBlackBox.cabinTransformPosition.y, -1f, 1f);
            Assert.InRange(CoreData.CurrentLevel.energy, saved - 2f, saved);
            Assert.Equal(2, RoverImpact.GetCountOfActivePart(PT.wheel_base));
            screen = Harness.Run("screen");
            Assert.DoesNotContain("CountdownText", screen);
            // The rebuilt rover is in the battery's zone: the gauge counts down from the checkpoint.
            Assert.Contains("BatteryDistance: 15M", screen);

            // The second restart costs 5 crystals; the third is paid by a rewarded ad.
            Assert.Contains("BtnCheckpointCrystalsText: 5Œ", RunDry());
            Assert.Contains("BatteryDistance: 15M", Harness.Run("tap BtnCheckpointCrystals", "wait 1", "screen"));
            Assert.Equal(2, CurrencyManager.GetCurrency(CurrencyType.CRYSTALS).Balance);
            Assert.Equal(CoreData.GameState.gameRuning, CoreData.gameState);
            RunDry();
            Harness.Run("tap BtnCheckpointVideo", "wait 1");
            Assert.Equal(CoreData.GameState.gameRuning, CoreData.gameState);
            Assert.Equal(3, CoreData.CurrentLevel.CountOfUsingCheckpoint);
        }

        [Fact]
        public void ThePauseMenuResumesRestartsOrGoesToTheMenu()
        {
            Harness.StartInBuild();
            Harness.Run("tap BtnPlay", "wait 1", "tap BtnPause", "wait 0.5");
            Assert.Equal(CoreData.GameState.pause, CoreData.gameState);
            Assert.Contains("BtnResume", Harness.Run("screen"));
            Harness.Run("tap BtnResume", "wait 0.5");
            Assert.Equal(CoreData.GameState.gameRuning, CoreData.gameState);
            // Restart reloads the Game scene on its build screen.
            Assert.Contains("BtnPlay", Harness.Run("tap BtnPause", "wait 0.5", "tap BtnRestart", "wait 2", "screen"));
            Assert.Equal(CoreData.GameState.roverBuilderMenu, CoreData.gameState);
            Assert.Contains("scene MenuNew", Harness.Run("tap BtnPlay", "wait 1", "tap BtnPause", "wait 0.5", "tap BtnPauseMainMenu", "wait 3", "screen"));
        }

        [Fact]
        public void TheLevelEndOffersARefuelWhenEmptyAndCoinsOrCrystalsAtTheFinishByTheConfig()
        {
            // The config's odds: a refuel always, the crystal offer never (coins instead).
            Harness.StartInBuild(() =>
            {
                JObject config = JObject.Parse(LocalServers.Config);
                config["IngameCoeff"]["game_refuel_coef"] = 100;
                config["IngameCoeff"]["game_crystal_coins_coef"] = 0;
                LocalServers.Config = config.ToString();
            });
            Harness.Run("tap BtnPlay", "wait 1", "hold BtnForward 2");
            CoreData.CurrentLevel.energy = 0.05f;
            Assert.Contains("AdText: REFUEL_THE_ROVER", Harness.Run("wait 6", "screen"));
            Harness.Run("tap BtnWatchVideo", "wait 1");
            Assert.Equal(CoreData.GameState.gameRuning, CoreData.gameState);
            Assert.InRange(CoreData.CurrentLevel.energy, 98f, 100f);
            Assert.Equal(1, CoreData.CurrentLevel.countOfRefuel);

            Harness.Run("hold BtnForward 15", "wait 8");
            Assert.Equal(CoreData.GameState.finish, CoreData.gameState);
            Assert.Contains("AdText: GET_FREE_COINS", Harness.Run("screen"));
            int coins = CurrencyManager.GetCurrency(CurrencyType.COINS).Balance, bonus = CoreData.GetVideoViewBonus(CurrencyType.COINS);
            Harness.Run("tap BtnWatchVideo", "wait 1");
            Assert.Equal(coins + bonus, CurrencyManager.GetCurrency(CurrencyType.COINS).Balance);
        }
    }
}
