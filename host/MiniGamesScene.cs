using RC;
using RC.MiniGame;
using RC.UI;
using RC2;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The mini-game pages of the main menu: the roulette (wheel, lever, lamps, result panel,
    /// buy/ad button, free-spin timer and the switch to the lottery), the lottery (box with the
    /// ticket button, twelve cells, the prize splash) and the lottery collection. Each page's own
    /// script sits on the page and hides it in Awake, so these pages start active; the lottery box
    /// sits on the page after the menu, as the box restores a pending prize into the pool that the
    /// menu loads when it opens.
    /// Names a person taps: lever, takeBtn, buyButton, goToLotteryBtn, backButton; buyBtn,
    /// infoBtn, Cell1..Cell12, btnTake (the prize splash).
    /// </summary>
    public static class MiniGamesScene
    {
        public static Page Roulette(Page page)
        {
            Transform t = page.transform;
            Transform buy = Build.Object("buyButtonCotainer", t).transform;
            buy.gameObject.SetActive(false);
            Transform timer = Build.Object("freeSpinTimerContainer", t).transform;
            RouletteResult result = Build.Add<RouletteResult>("RouletteResult", t);
            Build.Fill(result, "openCloseAnimation");
            result.gameObject.SetActive(false);
            CustomizerAction back = Build.Button<CustomizerAction>("backButton", t);
            ((UnityEngine.Events.UnityEvent)Build.Get(back, "onClick")).persistentCalls.Add(new UnityEngine.Events.PersistentCall(page, "GoBack"));
            SimpleBtn toLottery = Build.Fill(Build.Button<SimpleBtn>("goToLotteryBtn", t));

            MiniGames game = page.gameObject.AddComponent<MiniGames>();
            Build.Set(game, "buyButtonCotainer", buy, "buyButtonTitleText", Build.Part(typeof(ShadowTextMesh), "buyButtonTitleText", buy),
                "buyButtonText", Build.Part(typeof(ShadowTextMesh), "buyButtonText", buy), "buyButton", Build.Part(typeof(SimpleBtn), "buyButton", buy),
                "backButton", back, "backButtonAnimationDuration", 0.2f, "page", page, "goToLotteryBtn", toLottery,
                "lampsAroundSpinsCount", Build.Add<LampsContainer>("lampsAroundSpinsCount", t), "arrowIndicators", Build.Add<LampsContainer>("arrowIndicators", t),
                "lever", Lever(t), "rouletteResult", result, "freeSpinTimerContainer", timer.gameObject,
                "freeSpinTimerText", Build.Text("freeSpinTimerText", timer), "freeSpinTimerIcon", Build.Add<tk2dSprite>("freeSpinTimerIcon", timer));
            Build.Fill(game);

            tk2dUIScrollableArea area = Scroll(t);
            Build.Set(Build.Add<MinigamesSwitcher>("MinigamesSwitcher", t), "btn", toLottery, "area", area);
            return page;
        }

        public static Page Lottery(Page page)
        {
            Transform t = page.transform;
            LotteryMenu menu = page.gameObject.AddComponent<LotteryMenu>();
            LotteryBox box = page.gameObject.AddComponent<LotteryBox>();
            Transform switcher = Build.Object("switcher", t).transform;
            Transform buy = Build.Object("buyBtnContainer", switcher).transform;
            Build.Set((ObjectSwitcher)Build.Get(box, "switcher"), "container", switcher);
            Build.Set(box, "TapAndMatchTextMesh", Build.Part(typeof(ShadowTextMesh), "TapAndMatchTextMesh", switcher), "buyBtnContainer", buy.gameObject,
                "buyBtn", Build.Item("buyBtn", buy), "CostTextMesh", Build.Part(typeof(ShadowTextMesh), "CostTextMesh", buy),
                "buyBtnTitleText", Build.Part(typeof(ShadowTextMesh), "buyBtnTitleText", buy));
            Build.Fill(box);

            System.Collections.Generic.List<LotteryCell> cells = new System.Collections.Generic.List<LotteryCell>();
            for (int i = 0; i < LotteryMenu.LotteryCellsCount; i++)
            {
                LotteryCell cell = Build.Fill(Build.Button<LotteryCell>("Cell" + (i + 1), t));
                cell.cellId = i;
                cell.transform.localPosition = new Vector3(i % 4 - 1.5f, 1 - i / 4, 0); // a 4 x 3 board
                ((GameObject)Build.Get(cell, "winHighlight")).SetActive(false);
                ((Component)Build.Get(cell, "star")).gameObject.SetActive(false);
                cells.Add(cell);
            }
            Build.Set(box, "lotteryMenu", menu);
            Build.Fill(Build.Set(menu, "lotteryBox", box, "page", page, "area", Scroll(t), "LotteryCellBtnList", cells));

            // The prize splash, and the message box that refuses a ticket when short (if no other page made it).
            SplashController splashes = Object.FindObjectOfType<SplashController>();
            splashes.splashLotteryPrize = MenuNewScene.Splash<SplashLotteryPrize>(splashes);
            if (splashes.splashMessageBox == null)
            {
                splashes.splashMessageBox = MenuNewScene.Splash<MessageBox>(splashes);
            }
            return page;
        }

        /// <summary>The collection: one slot per lottery collection prize, five to a row.</summary>
        public static Page LotteryCollection(Page page)
        {
            Transform container = Build.Object("container", page.transform).transform;
            int[] ids = LotteryPoolData.LotteryCollectionRealPrizesIds;
            Transform row = null;
            for (int i = 0; i < ids.Length; i++)
            {
                row = i % 5 == 0 ? Build.Object("row", container).transform : row;
                XmasPartSlot slot = Build.Fill(Build.Add<XmasPartSlot>("Slot_" + ids[i], row));
                slot.id = ids[i];
                slot.type = CoreDataShop.AllEquipComplect.ContainsKey(ids[i]) ? XmasPartSlot.SlotType.Equipments : XmasPartSlot.SlotType.Part;
            }
            Build.Fill(Build.Set(page.gameObject.AddComponent<global::LotteryCollection>(), "page", page, "container", container));
            return page;
        }

        private static Lever Lever(Transform parent)
        {
            Lever lever = Build.Button<Lever>("lever", parent);
            return Build.Set(lever, "item", lever.GetComponent<tk2dUIItem>());
        }

        /// <summary>
        /// The page's horizontal scroll area: its background item spans the page from the left
        /// edge, one screen seen over two screens of content, so a drag across half the page
        /// scrolls it by half.
        /// </summary>
        private static tk2dUIScrollableArea Scroll(Transform page)
        {
            tk2dUIItem item = Build.Item("scroll", page);
            item.transform.localPosition = new Vector3(-CameraConfig.ScreenWidthPerUnits / 2, 0, 0);
            tk2dUIScrollableArea area = item.gameObject.AddComponent<tk2dUIScrollableArea>();
            area.scrollAxes = tk2dUIScrollableArea.Axes.XAxis;
            area.backgroundUIItem = item;
            area.VisibleAreaLength = CameraConfig.ScreenWidthPerUnits;
            area.ContentLength = 2 * CameraConfig.ScreenWidthPerUnits;
            return area;
        }
    }
}
