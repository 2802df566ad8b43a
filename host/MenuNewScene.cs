using System;
using System.Reflection;
using RC2;
using RC.UI;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The main menu scene (MenuNew): one camera that slides between the pages of one scene, the
    /// page registry and controller, the menu controller, scene switcher, splashes, currency bar
    /// and social button, and on each page the generator or script that fills it. Each script's
    /// unset fields get a blank placeholder child named after the field (see Fill), so the names
    /// a person taps are the scripts' own field names or the names the scripts give (planets,
    /// trophies, tiles, "Level N"). Pages whose scripts must be awake early (leaderboard,
    /// tournament launcher, settings, tournament type) start active and hide themselves; the
    /// others start inactive and wake when the camera first comes to them.
    /// </summary>
    public static class MenuNewScene
    {
        public static void Build()
        {
            GameObject cameraObject = Host.Build.Object("MainCamera");
            cameraObject.tag = "MainCamera";
            cameraObject.AddComponent<Camera>();
            cameraObject.AddComponent<tk2dCamera>();
            Transform root = Host.Build.Object("MenuNew").transform;
            OnlineScene.Menu(root);

            Pages pages = Host.Build.Add<Pages>("Pages", root);
            Fill(Host.Build.Set(Host.Build.Add<PageController>("PageController", root), "mainMenuCameraTransform", cameraObject.transform));
            Fill(Host.Build.Add<MainMenuController>("MainMenuController", root), "btnGetCoins");
            Fill(Host.Build.Add<SceneSwitcher>("SceneSwitcher", root), "mainCameraPosition");
            Splashes(root);
            Bar(root);
            Fill(Host.Build.Add<KTplayButtonController>("KTplayButton", root));

            pages.MainMenu = MainMenu(root);
            pages.PlayMenu = PlanetList(Page("PlayMenu", root, 0, -1, false));
            pages.TiersOfChallengesMenu = Challenges(Page("TiersOfChallengesMenu", root, 1, 0, false));
            pages.TournamentsLauncher = Leaderboard<TournamentsLauncherMenu>(Page("TournamentsLauncher", root, 2, 0, true), "prefab", "view");
            pages.TournamentsType = TournamentType(Page("TournamentsType", root, 2, 1, true));
            pages.TrophyMenu = Trophies(Page("TrophyMenu", root, 3, 0, false));
            pages.Settings = Settings(Page("Settings", root, 4, 0, true));
            pages.PlanetLeaderboard = Leaderboard<MonoBehaviour>(Page("PlanetLeaderboard", root, 0, -2, true), "competitorInfo", "rover");
            // The mini-game and event pages are filled by their own builders (other issues).
            pages.MiniGamesRoulette = MiniGamesScene.Roulette(Page("MiniGamesRoulette", root, 5, 0, true));
            pages.Lottery = MiniGamesScene.Lottery(Page("MiniGamesLottery", root, 6, 0, true));
            pages.LotteryCollection = MiniGamesScene.LotteryCollection(Page("MiniGamesLotteryCollection", root, 6, 1, true));
            pages.XmasEvent = ModesScene.Xmas(Page("XmasEvent", root, 7, 0, true));
            pages.XmasCollection = ModesScene.XmasCollection(Page("XmasCollection", root, 7, 1, true));
        }

        private static Page Page(string name, Transform root, float x, float y, bool active)
        {
            Page page = Host.Build.Set(Host.Build.Add<Page>(name, root), "pagePosition", new Vector2(x, y));
            page.gameObject.SetActive(active);
            return page;
        }

        /// <summary>
        /// The planet carousel with the shortcut buttons, and the old tile menu on the same page;
        /// the tile menu wakes last, so the page's come-in opens its tiles.
        /// </summary>
        private static Page MainMenu(Transform root)
        {
            Page page = Page("MainMenu", root, 0, 0, true);
            NewMainMenuPlane card = Card<NewMainMenuPlane>("Card", Scroll<NewMainMenuPlaneGenerator>("Carousel", page));
            Host.Build.Set(card, "minScale", 1f);
            NewMainMenuPlaneGenerator carousel = card.transform.parent.parent.GetComponent<NewMainMenuPlaneGenerator>();
            Fill(Host.Build.Set(carousel, "planePref", card));
            SimpleBtn challenges = (SimpleBtn)Host.Build.Get(carousel, "ChallengesBtn");
            Host.Build.Set(challenges.gameObject.AddComponent<DailyChallengeButtonController>(), "dailyChallengeButtonTransform", challenges.transform,
                "dailyChallengeButton", challenges, "dailyChallengeText", challenges.btnTextMesh);

            MainMenuPlane tile = Card<MainMenuPlane>("Tile", Scroll<MainMenuPlaneGenerator>("Tiles", page));
            Fill(Host.Build.Set(tile.transform.parent.parent.GetComponent<MainMenuPlaneGenerator>(), "planePref", tile, "intervalTime", 0.1f));
            return page;
        }

        private static Page PlanetList(Page page)
        {
            PlanetsPlane card = Card<PlanetsPlane>("Planet", Scroll<PlanetsPlaneGenerator>("Planets", page));
            Fill(Host.Build.Set(card.transform.parent.parent.GetComponent<PlanetsPlaneGenerator>(), "planePref", card, "intervalTime", 0.1f, "fastIntervalTime", 0.05f), "specialEventLevelInfo");
            return page;
        }

        /// <summary>
        /// The challenge-type cards, then the tiers of ten level buttons (the tier generator wakes
        /// last, so the page's come-in fills the tiers).
        /// </summary>
        private static Page Challenges(Page page)
        {
            ChallengeTypeGenerator types = Host.Build.Add<ChallengeTypeGenerator>("ChallengeTypes", page.transform);
            ChallengeTypePlane typeCard = Fill(Host.Build.Item("Challenges", types.transform).gameObject.AddComponent<ChallengeTypePlane>());
            Host.Build.Set(typeCard, "planeAnimation", typeCard.gameObject.AddComponent<PlaneAnimation>());
            Fill(Host.Build.Set(types, "pref", typeCard, "containers", new[] { Host.Build.Object("Moons", types.transform) },
                "types", new[] { RC.Level.Level.LevelType.Moons }, "pagePositionManager", page), "backBtn");

            ChallengeTierPlane tier = Fill(Host.Build.Add<ChallengeTierPlane>("Tier", Scroll<ChallengeTierGenerator>("Tiers", page)));
            ChallengeLevelButton button = Host.Build.Button<ChallengeLevelButton>("Level", tier.transform);
            Fill(Host.Build.Set(button, "width", 1f, "height", 1f));
            Host.Build.Set(tier, "buttonPref", button);
            Fill(Host.Build.Set(tier.transform.parent.parent.GetComponent<ChallengeTierGenerator>(), "planePref", tier));
            return page;
        }

        private static Page TournamentType(Page page)
        {
            TournamentTypePlane tile = Card<TournamentTypePlane>("Tournament", page.transform);
            Fill(Host.Build.Set(page.gameObject.AddComponent<TournamentsTypePlaneGenerator>(), "page", page, "plane", tile));
            return page;
        }

        private static Page Trophies(Page page)
        {
            TrophyPlane card = Card<TrophyPlane>("Trophy", Scroll<TrophiesPlaneGenerator>("Trophies", page));
            Fill(Host.Build.Set(card.transform.parent.parent.GetComponent<TrophiesPlaneGenerator>(), "planePref", card, "intervalTime", 0.1f));
            return page;
        }

        /// <summary>
        /// The toggles' on and off sprites carry an "ON"/"OFF" label so the screen shows the state.
        /// </summary>
        private static Page Settings(Page page)
        {
            RC2.Settings settings = Fill(Host.Build.Set(page.gameObject.AddComponent<RC2.Settings>(), "page", page));
            foreach (string toggle in new[] { "soundMusicButton", "soundEffectButton", "everyplayRecordButton" })
            {
                BtnOnOff button = (BtnOnOff)Host.Build.Get(settings, toggle);
                Host.Build.Text(toggle, ((Component)Host.Build.Get(button, "btnFirstSprite")).transform, "ON");
                Host.Build.Text(toggle, ((Component)Host.Build.Get(button, "btnSecondSprite")).transform, "OFF");
            }
            return page;
        }

        /// <summary>
        /// The planet leaderboard or the tournament launcher: six leaderboard lines are made from
        /// the first one, and the winner's rover is drawn by a ViewOfRover.
        /// </summary>
        private static Page Leaderboard<T>(Page page, string lineField, string roverField) where T : MonoBehaviour
        {
            Type type = typeof(T) == typeof(MonoBehaviour) ? typeof(Pages).Assembly.GetType("RC2.PlanetsLeaderboard") : typeof(T);
            Component board = Host.Build.Add(page.gameObject, type);
            LeaderboardLine line = Fill(Host.Build.Add<LeaderboardLine>("line", page.transform));
            ViewOfRover rover = Fill(Host.Build.Add<ViewOfRover>(roverField, page.transform));
            Fill(Host.Build.Set(board, "page", page, lineField, line, roverField, rover, "spaceBetweenLines", 0.6f));
            return page;
        }

        /// <summary>
        /// The currency bar: the crystal balance (tapping it opens the coins shop) and the
        /// tokens bar that the script keeps hidden.
        /// </summary>
        private static void Bar(Transform root)
        {
            BarController bar = Host.Build.Add<BarController>("Bar", root);
            MoneyBar crystals = Fill(Host.Build.Button<MoneyBar>("crystalBar", bar.transform));
            MoneyBar tokens = Fill(Host.Build.Set(Host.Build.Button<MoneyBar>("specialBar", bar.transform), "currencyType", RC.Currency.CurrencyType.TOKENS));
            Host.Build.Set(bar, "crystalBar", crystals, "specialBar", tokens);
        }

        /// <summary>The splashes that the menu's scripts open.</summary>
        private static void Splashes(Transform root)
        {
            SplashController splashes = Host.Build.Add<SplashController>("SplashController", root);
            splashes.splashLevelUp = Splash<SplashLevelUp>(splashes);
            splashes.dailyChallengeOffer = Splash<DailyChallengeOffer>(splashes);
            splashes.bigfootOffer = Splash<BigfootOffer>(splashes);
            splashes.splashTrophies = Splash<RC.SplashTrophies>(splashes);
            splashes.splashTrophiesComplete = Splash<RC.SplashTrophiesComplete>(splashes);
            splashes.splashStatistics = Splash<SplashStatistics>(splashes);
            ShopScene.Menu(splashes);
            EventsScene.Menu(splashes);
            OnlineScene.Splashes(splashes);
        }

        internal static T Splash<T>(SplashController splashes) where T : SplashBase
        {
            T splash = Host.Build.Add<T>(typeof(T).Name, splashes.transform);
            splash.gameObject.AddComponent<DOEOpeningClosing>();
            return Fill(splash);
        }

        /// <summary>
        /// A generator of type G on a new object under the page, its horizontal scroll area (with
        /// the item and collider the scroll manager reads) and its content holder; returns the
        /// content holder for the first plane.
        /// </summary>
        private static Transform Scroll<G>(string name, Page page) where G : MonoBehaviour
        {
            G generator = Host.Build.Add<G>(name, page.transform);
            tk2dUIScrollableArea scroll = Host.Build.Item("scroll", generator.transform).gameObject.AddComponent<tk2dUIScrollableArea>();
            scroll.scrollAxes = tk2dUIScrollableArea.Axes.XAxis;
            Host.Build.Set(generator, "scroll", scroll, "scrollItem", scroll.GetComponent<tk2dUIItem>(), "page", page);
            return Host.Build.Object("content", generator.transform).transform;
        }

        /// <summary>A tappable plane (item, collider, open/close on the plane itself), filled.</summary>
        private static T Card<T>(string name, Transform parent) where T : Component
        {
            T card = Host.Build.Button<T>(name, parent);
            card.gameObject.AddComponent<DOEOpeningClosing>();
            return Fill(card);
        }

        /// <summary>Blank placeholders for the script's unset UI fields (see Build.Fill).</summary>
        private static T Fill<T>(T script, params string[] skip) where T : Component => Host.Build.Fill(script, skip);

        private static Component Part(Type type, string name, Transform parent) => Host.Build.Part(type, name, parent);
    }
}
