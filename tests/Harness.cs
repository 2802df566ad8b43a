using System;
using System.IO;
using System.Reflection;
using Stubs.Servers;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game as the host does, on a fresh data folder: the engine is reset, the local
    /// servers run with their default stores (seed them, like saved data, in the start's action),
    /// scene 0 is loaded and the frames are stepped by the host's commands.
    /// </summary>
    public static class Harness
    {
        public static void Start(Action beforeStart = null)
        {
            Engine.Reset();
            Engine.DataPath = Path.Combine(Path.GetTempPath(), "rover-tests", Guid.NewGuid().ToString("N"));
            Engine.Reset();
            NewProcess();
            LocalServers.Clear();
            Social.SignOut();
            beforeStart?.Invoke();
            Host.Game.Start();
        }

        /// <summary>
        /// The start's static state as a new process has it (statics outlive Engine.Reset): no game
        /// state, no config loaded or session counted, no special event found, the loader's two flags
        /// down; no page, back stack, spin count, balances, store controller, lottery pool, requests
        /// in flight or menu scroll positions.
        /// </summary>
        public static void NewProcess()
        {
            RC.GameLoaderController.AllComponentsWasLoadedState = false;
            RC.GameLoaderController.LoadingConfigWasCompleteState = false;
            RC.CoreData.gameState = RC.CoreData.GameState.none;
            RC.CoreDataConfigLoader.SetConfigNotLoaded();
            Static(typeof(RC.CoreDataConfigLoader), "currentSessionCounter", 0);
            Static(typeof(RC.CoreData), "activeSpecialEventsCache", null);
            Static(typeof(RC2.PageController), "currentPageCache", RC2.Pages.Id.None);
            RC2.PageController.ClearStack();
            Static(typeof(RC.CoreData), "spinsAvailableCache", int.MinValue);
            Static(typeof(NativeStoreAndroidGPlay), "m_StoreController", null);
            Static(typeof(NativeStoreAndroidGPlay), "m_StoreExtensionProvider", null);
            RC.Currency.CurrencyManager.ClearAllCurrency();
            RC.MiniGame.LotteryPoolData.CurrentPoolValue = null;
            RC.WWWManager.SessionCounter = 0;
            foreach (Type menu in new[] { typeof(RC2.MainMenuPlaneGenerator), typeof(RC2.NewMainMenuPlaneGenerator), typeof(RC2.PlanetsPlaneGenerator), typeof(RC2.TrophiesPlaneGenerator) })
            {
                Static(menu, "oldScollPosition", 0f);
            }
        }

        private static void Static(Type type, string field, object value)
        {
            type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
        }

        /// <summary>
        /// Starts a profile that has raced, so the start goes to MenuNew; closes the boot offer
        /// (Escape) and waits out the planet-unlock animation, as a player would. The tournament
        /// (open from rank 1 in the shipped config) was unlocked before, so the carousel stops on
        /// Earth, and the hints after the tutorial were shown. The seed writes saved data before
        /// the start.
        /// </summary>
        public static void StartInMenu(Action seed = null)
        {
            Start(() =>
            {
                PlayerPrefs.SetInt("totalCountOfRace", 3);
                PlayerPrefs.SetInt("splashTutorial_1", 1);
                PlayerPrefs.SetInt("splashTutorial_2", 1);
                TournamentSeen();
                seed?.Invoke();
            });
            Run("key Escape", "wait 6");
        }

        /// <summary>Saved data: the tournament card was unlocked (and its unlock shown) before.</summary>
        public static void TournamentSeen()
        {
            int tournament = (int)RC.Level.Level.LevelName.Tournament;
            RC.CoreData.AllLevel[tournament] = new RC.LevelData(tournament, true, true);
            RC.CoreDataSaver.SaveLevelByID(tournament);
        }

        /// <summary>
        /// Starts in the menu (as StartInMenu) and taps PlayBtn: the selected planet's level (Earth,
        /// the one unlocked) opens on Game's build screen.
        /// </summary>
        public static void StartInBuild(Action seed = null)
        {
            StartInMenu(seed);
            Run("tap PlayBtn", "wait 2");
        }

        /// <summary>Starts again on the same saved data, as a new process would.</summary>
        public static void Restart()
        {
            Engine.Reset();
            NewProcess();
            Host.Game.Start();
        }

        /// <summary>Runs frames, giving the local servers real time to answer, until the condition holds.</summary>
        public static bool Until(Func<bool> condition)
        {
            for (int i = 0; i < 300 && !condition(); i++)
            {
                System.Threading.Thread.Sleep(10);
                Run("wait 0.1");
            }
            return condition();
        }

        /// <summary>Runs typed commands and returns what the last one printed.</summary>
        public static string Run(params string[] commands)
        {
            string output = null;
            foreach (string command in commands)
            {
                output = Host.Game.Run(command);
            }
            return output;
        }
    }
}
