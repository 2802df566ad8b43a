using RC;
using RC.UI;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// What the online services and SDK screens need: in both scenes the splashes the services
    /// open (update, lock and sync screens, help, consent withdrawal, developer menu); in the menu
    /// scene (MenuNew) the news ticker, and the scene's GameLoader, whose handlers reload the config on
    /// resume, schedule the local notifications on pause and act on them in the menu.
    /// </summary>
    public static class OnlineScene
    {
        public static void Splashes(SplashController splashes)
        {
            splashes.splashUpdateScreen = MenuNewScene.Splash<SplashUpdateScreen>(splashes);
            splashes.splashLockScreen = MenuNewScene.Splash<SplashLockScreen>(splashes);
            splashes.splashSyncScreen = MenuNewScene.Splash<SplashSyncScreen>(splashes);
            splashes.splashHelp = MenuNewScene.Splash<SplashHelp>(splashes);
            splashes.splashWithdrawConsent = MenuNewScene.Splash<SplashWithdrawConsent>(splashes);
            splashes.splashDevMenu = MenuNewScene.Splash<SplashDevMenu>(splashes);
        }

        public static void Menu(Transform root)
        {
            Build.Add<GameLoader>("GameLoader", root);
            TickerBar ticker = Build.Add<TickerBar>("TickerBar", root);
            Build.Set(ticker, "textMesh", Build.Text("TickerText", ticker.transform));
        }
    }
}
