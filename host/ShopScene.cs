using RC;
using RC.UI;
using UnityEngine;
using UnityEngine.Events;

namespace Host
{
    /// <summary>
    /// The shop splashes and their cards, built under a scene's SplashController: in the Game scene
    /// the category hub (the build screen's shop button), the parts and equipment shops, the coins
    /// shop, the carbon and starter pack offers (opened by the cards whose item they sell), the
    /// stop-ads offer and video, and the tutorial after the first purchase; in the menu the coins
    /// shop (crystal bar), the stop-ads video (settings), the coupon reward and a message box.
    /// Cards made at run time are named for typed commands: "Category_wheels", "Part_wheel_base",
    /// "Equipment_242", and the coin tiles by their purchase type ("CRYSTAL_PACK"). Unset fields
    /// get blank placeholders named after the field, as the menu builder does.
    /// </summary>
    public static class ShopScene
    {
        public static void Game(SplashController splashes)
        {
            Transform root = splashes.transform;
            TutorialMenuSplash tutorial = Tutorial("ShopTutorial", root);

            // The build screen's shop object (made by the Game builder) is wired here.
            SplashCategoryShop hub = splashes.splashCategoryShop ?? Build.Add<SplashCategoryShop>("SplashCategoryShop", root);
            PlaneShopCategory tile = Build.Fill(Build.Button<PlaneShopCategory>("Category", hub.transform));
            Build.Fill(Build.Set(hub, "planeShopCategoryPrefab", tile, "shopTutorial", tutorial));
            hub.gameObject.SetActive(false);
            splashes.splashCategoryShop = hub;

            splashes.splashPartShop = Shop<SplashPartsShop>(root, tutorial);
            splashes.splashEquipmentShop = Shop<SplashEquipmentShop>(root, tutorial);
            splashes.splashCoinsShop = CoinsShop(splashes);
            splashes.splashCarbonPack = MenuNewScene.Splash<SplashCarbonPack>(splashes);
            splashes.splashCarbonPack.gameObject.SetActive(false);
            splashes.splashStarterPack = MenuNewScene.Splash<SplashStarterPack>(splashes);
            splashes.stopADSOffer = MenuNewScene.Splash<StopADSOffer>(splashes);
            splashes.splashADSMessage = MenuNewScene.Splash<SplashADSMessage>(splashes);
            root.gameObject.AddComponent<CardNames>();
        }

        /// <summary>
        /// A closed tutorial overlay: placeholder art, its close item (menuUIItem) and a closing
        /// animation one frame long (a placeholder). The overlay closes itself when it is disabled,
        /// so it must leave the stack when that animation ends, not while SplashController walks
        /// the stack to hide it under a new splash.
        /// </summary>
        internal static TutorialMenuSplash Tutorial(string name, Transform root)
        {
            TutorialMenuSplash tutorial = Build.Add<TutorialMenuSplash>(name, root);
            DOEAnimation closing = tutorial.gameObject.AddComponent<DOEAnimation>();
            closing.Duration = Host.Game.Frame;
            UnityEvent onClose = new UnityEvent();
            onClose.persistentCalls.Add(new PersistentCall(closing, "DOERestart"));
            Build.Set(tutorial.gameObject.AddComponent<DOEOpeningClosing>(), "HasOnClose", true, "OnClose", onClose);
            Build.Fill(tutorial);
            // The overlay opens itself again in OnEnable, so it must not hide the stack (itself included).
            tutorial.hidePrevious = false;
            Build.Set(tutorial, "tutorialObject", new GameObject[0]);
            tutorial.gameObject.SetActive(false);
            return tutorial;
        }

        public static void Menu(SplashController splashes)
        {
            Transform root = splashes.transform;
            splashes.splashCoinsShop = CoinsShop(splashes);
            splashes.splashADSMessage = MenuNewScene.Splash<SplashADSMessage>(splashes);
            splashes.splashCouponReward = MenuNewScene.Splash<SplashCouponReward>(splashes);
            if (splashes.splashMessageBox == null)
            {
                splashes.splashMessageBox = MenuNewScene.Splash<MessageBox>(splashes);
            }
            root.gameObject.AddComponent<CardNames>();
        }

        /// <summary>
        /// A parts or equipment shop: the card prefab, the scrolled content under an anchored
        /// offset, the scroll area and its collider.
        /// </summary>
        private static T Shop<T>(Transform root, TutorialMenuSplash tutorial) where T : SplashShopBase
        {
            T shop = Build.Add<T>(typeof(T).Name, root);
            PlaneGetEquipment card = Build.Fill(Build.Button<PlaneGetEquipment>("Card", shop.transform));
            card.gameObject.SetActive(false);
            Transform anchor = Build.Add<tk2dCameraAnchor>("Anchor", shop.transform).transform;
            Transform offset = Build.Object("trScrollingContentOffset", anchor).transform;
            tk2dUIScrollableArea scroll = Build.Item("Scroll", shop.transform).gameObject.AddComponent<tk2dUIScrollableArea>();
            scroll.scrollAxes = tk2dUIScrollableArea.Axes.XAxis;
            Build.Set(shop, "planeGetEquipmentPref", card, "trScrollingContentOffset", offset, "trScrollingContent", Build.Object("trScrollingContent", offset).transform,
                "scrollableAreaController", scroll, "scrollAreaCollider", scroll.GetComponent<BoxCollider>(), "shopTutorial", tutorial);
            return Build.Fill(shop, "partManager");
        }

        private static SplashCoinsShop CoinsShop(SplashController splashes)
        {
            SplashCoinsShop shop = MenuNewScene.Splash<SplashCoinsShop>(splashes);
            PlaneGetCoins tile = Build.Fill(Build.Add<PlaneGetCoins>("CoinTile", shop.transform), "visibleAlerter");
            tile.gameObject.SetActive(false);
            return Build.Set(shop, "planePrefab", tile);
        }

        /// <summary>Names the cards the shops make at run time, so a typed command can point at them.</summary>
        private sealed class CardNames : MonoBehaviour
        {
            private void LateUpdate()
            {
                foreach (PlaneShopCategory tile in GetComponentsInChildren<PlaneShopCategory>())
                {
                    tile.gameObject.name = "Category_" + tile.category;
                }
                foreach (PlaneGetEquipment card in GetComponentsInChildren<PlaneGetEquipment>())
                {
                    bool equipment = card.category == PlaneGetEquipment.PlaneCategory.cockpits || card.category == PlaneGetEquipment.PlaneCategory.clothes;
                    card.gameObject.name = equipment ? "Equipment_" + card.equipmentID : "Part_" + card.partType;
                }
            }
        }
    }
}
