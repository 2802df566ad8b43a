using System;
using RC;
using RC.Currency;
using RC.DataItem;
using RC.MiniGame;
using UnityEngine;
using Xunit;

namespace Tests.MiniGames
{
    /// <summary>
    /// The roulette and lottery jobs, typed from the main menu (Harness.StartInMenu). Wallets and
    /// clocks are seeded as saved data before the start.
    /// </summary>
    public class MiniGamesTests
    {
        private static int Balance(CurrencyType type) => CurrencyManager.GetCurrency(type).Balance;

        /// <summary>What a spin grant gives: 2 whatever was asked during a double-spins roulette event.</summary>
        private static int Granted(int spins) => GameEventsData.SomeGameEventIsActive && GameEventsData.ActiveGameEvent.CurrentEventTarget == GameEvent.EventTarget.Roulette
            && GameEventsData.ActiveGameEvent.CurrentEventType == GameEvent.EventType.DoubleCount ? 2 : spins;

        /// <summary>Seeds the spin clock: the welcome spin was given and the last free spin came that long ago.</summary>
        private static void SpinClock(TimeSpan ago)
        {
            PlayerPrefs.SetInt("WereGivenSpin", 1);
            // The time is saved as UTC ticks shifted by the game's offset, matching how the game
            // reads it back.
            PlayerPrefs.SetString("PrevFreeSpinTime", (DateTime.UtcNow + SpinTime.PrevFreeSpinTimeOffset - ago).Ticks.ToString());
        }

        private static string Roulette() => Harness.Run("tap MinigamesBtn", "wait 1", "screen");

        [Fact]
        public void LotteryTicketBoardAndPrizeOfferedAgainAndPaidOnceAfterRestart()
        {
            Harness.StartInMenu(() => CurrencyManager.SetMoney(100, CurrencyType.CRYSTALS));
            Roulette();
            // The ticket costs 80 crystals, which leaves 20 of the seeded 100.
            Assert.Contains("CostTextMesh: 80", Harness.Run("tap goToLotteryBtn", "wait 2", "screen"));
            string board = Harness.Run("tap buyBtn", "wait 2", "screen");
            Assert.Equal(20, Balance(CurrencyType.CRYSTALS));
            Assert.DoesNotContain("CostTextMesh", board);
            Assert.Contains("Cell12", board);
            int opened = 0;
            // Cells are opened in order from Cell1 until one wins; opened ends as the number of
            // the winning cell.
            while (!LotteryMenu.isWinned)
            {
                Harness.Run("tap Cell" + ++opened);
            }
            // Buying spends the ticket at once, so none is left once the board is open.
            Assert.Equal(0, Balance(CurrencyType.TICKET));
            Assert.InRange(opened, 3, 9);
            Assert.Contains("btnTextMesh: Claim", Harness.Run("wait 2", "screen"));

            // A new process offers the pending prize when the lottery opens, after its pool is loaded.
            Harness.Restart();
            // The pending prize is offered only when the lottery opens, not at start.
            Assert.DoesNotContain("btnTextMesh: Claim", Harness.Run("wait 1", "screen"));
            Roulette();
            Assert.Contains("btnTextMesh: Claim", Harness.Run("tap goToLotteryBtn", "wait 2", "screen"));
            // The prize is read before Take, because Take deletes the saved key.
            LotteryPrize prize = LotteryPoolData.QuaternionToLotteryPrize(PlayerPrefsX2.GetQuaternion("LotteryGift"));
            int coins = Balance(CurrencyType.COINS);
            Harness.Run("tap btnTake", "wait 1");
            Assert.False(PlayerPrefs.HasKey("LotteryGift"));
            Assert.False(LotteryMenu.lotteryGameStarted);
            // A coin prize adds its reward; any other prize must show up as bought equipment or an
            // owned part.
            if (prize.prizeCategory == LotteryPrize.PrizeCategory.coins)
            {
                Assert.Equal(coins + prize.reward, Balance(CurrencyType.COINS));
            }
            else
            {
                Assert.True(CoreDataShop.EquipmentWasPurchased(prize.PrizeId) || RC.RoverPart.GamePartData.GetCountOfPart((CoreDataShop.PartType)prize.PrizeId) > 0);
            }
        }

        [Fact]
        public void TicketRefusedWhenShort()
        {
            Harness.StartInMenu(() => CurrencyManager.SetMoney(50, CurrencyType.CRYSTALS));
            Roulette();
            string screen = Harness.Run("tap goToLotteryBtn", "wait 2", "tap buyBtn", "wait 1", "screen");
            Assert.Contains("messageText: Need_N_more_crytals", screen);
            Assert.Equal(50, Balance(CurrencyType.CRYSTALS));
            Assert.Equal(0, Balance(CurrencyType.TICKET));
        }

        [Fact]
        public void CollectionPageThenScrollBackToRoulette()
        {
            Harness.StartInMenu();
            Roulette();
            Assert.Contains("descriptionText: MINIMAL_PRIZE", Harness.Run("tap goToLotteryBtn", "wait 2", "tap infoBtn", "wait 2", "screen"));
            Assert.Contains("buyBtn", Harness.Run("key Escape", "wait 2", "screen"));
            Assert.Contains("lever", Harness.Run("drag scroll Cell4", "wait 2", "screen"));
        }

        [Fact]
        public void SpinGivesSectorPrizeThenSwitchesToLottery()
        {
            Harness.StartInMenu();
            Assert.Contains("countOfSpinsText: 1", Roulette());
            string result = Harness.Run("tap lever", "wait 4", "screen");
            // The sector value is read after the spin settles, as the prize to expect.
            int prize = Sectors.CurrentSectorValue;
            Assert.Contains("prizeText: +" + TextFormatter.FormatCurrency(prize, CurrencyType.COINS), result);
            int coins = Balance(CurrencyType.COINS);
            Harness.Run("tap takeBtn", "wait 1");
            Assert.Equal(coins + prize, Balance(CurrencyType.COINS));
            Assert.Equal(0, CoreData.SpinsAvailable);
            // With no spins left, the page switches to the lottery, whose ticket cost shows.
            Assert.Contains("CostTextMesh", Harness.Run("wait 3", "screen"));
        }

        [Fact]
        public void FreeSpinsByNetworkTimeAreCappedAtThree()
        {
            Harness.StartInMenu(() => SpinClock(TimeSpan.FromDays(5)));
            // Using Granted keeps the assert true while a double-spins event runs.
            Assert.Contains("countOfSpinsText: " + Granted(3), Roulette());
            // Granting the spins moves the saved time to the present; a minute's slack covers the
            // run.
            Assert.InRange(new DateTime(long.Parse(PlayerPrefs.GetString("PrevFreeSpinTime"))), DateTime.UtcNow + SpinTime.PrevFreeSpinTimeOffset - TimeSpan.FromMinutes(1), DateTime.MaxValue);
        }

        [Fact]
        public void BuyFiveSpinsForCrystals()
        {
            Harness.StartInMenu(() =>
            {
                // Five spins cost 8 crystals, leaving 2.
                CurrencyManager.SetMoney(10, CurrencyType.CRYSTALS);
                SpinClock(TimeSpan.Zero);
                // With no ad watches left, the button offers spins for crystals.
                PlayerPrefs.SetInt("AdWathesForSpinRemains", 0);
            });
            Assert.Contains("buyButtonTitleText: Buy_spins", Roulette());
            Harness.Run("tap buyButton", "wait 1");
            Assert.Equal(2, Balance(CurrencyType.CRYSTALS));
            Assert.Equal(5, CoreData.SpinsAvailable);
        }

        [Fact]
        public void RewardedAdGivesOneSpin()
        {
            // The last free spin came just now, so none is due and the button offers a video.
            Harness.StartInMenu(() => SpinClock(TimeSpan.Zero));
            Assert.Contains("buyButtonText: WATCH_VIDEO", Roulette());
            Harness.Run("tap buyButton", "wait 1");
            Assert.Equal(Granted(1), CoreData.SpinsAvailable);
        }
    }
}
