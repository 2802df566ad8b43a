using System;
using RC;
using RC.CarElement;
using RC.DataItem;
using RC.Level;
using RC.UI;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The Game scene (1): the build screen (grid of slots, part tray, upgrade popup, centre of mass
    /// rulers), the rover model and builder, the part prefabs, the car controls, the garage, the
    /// splashes the construction opens (the hints after the tutorial, the support info and the
    /// rate-me question too), and the level manager that loads the level scene.
    /// Layout: camera at the origin looking along +z; grid slots on layer 15 (the build area's
    /// picking mask); cells are blank sprites of one world unit.
    /// </summary>
    public static partial class GameScene
    {
        /// <summary>Layer of the grid slots (BuildAreaUIView picks layer 15).</summary>
        private const int SlotLayer = 15;

        /// <summary>
        /// Order matters. The splash stack comes first because the play objects, the event and mode
        /// scenes and GameController all take splashes from it. The car controls come before
        /// PlayObjects, which hangs its gauges and minimap under them.
        /// </summary>
        public static void Build()
        {
            Camera camera = Host.Build.Add<Camera>("Main Camera");
            camera.gameObject.tag = "MainCamera";
            // The camera sits thirty units in front of the scene at z 0 and looks along +z. The
            // splash stack, at z -20, lies between the two.
            camera.transform.position = new Vector3(0f, 0f, -30f);
            camera.gameObject.AddComponent<tk2dCamera>();
            Camera background = Host.Build.Add<Camera>("BackgroundCamera");
            // The planet camera is a child of the background camera, so it moves with it.
            Camera planet = Host.Build.Add<Camera>("PlanetCamera", background.transform);
            Host.Build.Add<tk2dUIManager>("tk2dUIManager");

            SplashController splashes = Splashes();

            // Build screen: the view is made before the model, so its Start lays out the grid
            // before the model fills it.
            GameObject ui = Host.Build.Object("BuildUI");
            GameObject carContainer = Host.Build.Object("CarContainer");
            // The part prefabs exist before the model and the builder, and both get this same
            // PartManager.
            PartManager partManager = Parts();
            BuildAreaUIView view = Host.Build.Add<BuildAreaUIView>("BuildArea", ui.transform);
            RoverDataModel model = Host.Build.Add<RoverDataModel>("RoverDataModel");
            Host.Build.Set(model, "partManager", partManager);
            BuildArea(view, model, carContainer.transform);

            // RoverBuilder is internal to the scripts: added by its type, as a scene file names it.
            Type builderType = typeof(PartManager).Assembly.GetType("RC.RoverBuilder");
            // Type.EmptyTypes picks the parameterless generic AddComponent<T>() rather than
            // AddComponent(Type). It is then closed over the internal type and called on a new
            // "RoverBuilder" object.
            Component builder = (Component)typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(builderType)
                .Invoke(Host.Build.Object("RoverBuilder"), null);
            // One RoverImpact is shared: the builder gets it here and the car controls get it
            // below.
            RoverImpact impact = Host.Build.Add<RoverImpact>("RoverImpact");
            Host.Build.Set(builder, "carContainerTr", carContainer.transform, "roverImpact", impact, "partManager", partManager,
                "roverDataModel", model, "buildAreaUIView", view);

            // Several later objects hang on these controls: the record bubble, the critical
            // altitude sprite, the reset and pause buttons, and PlayObjects' voltmeter, battery
            // indicator and minimap.
            GameObject controls = CarControls(impact);
            PlayObjects(camera, controls.transform, splashes);
            EventsScene.Game(splashes);

            GameModeManager modes = Host.Build.Add<GameModeManager>("GameModeManager");
            modes.RoverDataModel = model.gameObject;
            modes.BuildAreaUIView = view.gameObject;
            modes.ContructorMessageBooble = Booble("ConstructorMessage", ui.transform);
            modes.NewRecordMessageBooble = Booble("NewRecordMessage", controls.transform);
            // Every per-mode list is an empty array, so no mode has an extra scene object to
            // switch.
            modes.ChallengeMission = new GameModeManager.ChallengeMissionStruct
            {
                ObjectForTurnOff = new GameObject[0], ObjectForSpecialEvent = new GameObject[0], ObjectForTournament = new GameObject[0],
                ObjectForDaily = new GameObject[0], ObjectForComets = new GameObject[0], ObjectForAsteroids = new GameObject[0],
                ObjectForGTournamentRover = new GameObject[0], ObjectForGTournamentParts = new GameObject[0],
            };
            ModesScene.Game(modes, ui.transform, controls.transform, splashes);

            LevelManager levels = Host.Build.Add<LevelManager>("LevelManager");
            // The background loader sits under the background camera and goes to the level
            // manager.
            Host.Build.Set(levels, "bgLoader", Host.Build.Add<BackgroundLoader>("Background", background.transform));

            GameController game = Host.Build.Add<GameController>("GameController");
            Transform buttons = Host.Build.Object("Buttons", ui.transform).transform;
            tk2dTextMesh shopFlag = Host.Build.Text("ShopFlag", buttons);
            // The flag starts hidden; the shop's counts decide when it shows.
            shopFlag.gameObject.SetActive(false);
            tk2dSprite altitude = Host.Build.Add<tk2dSprite>("CriticalAltitude", controls.transform);
            altitude.gameObject.SetActive(false);
            // Field names go as strings and must match GameController's fields exactly. A button
            // given no position sits at its parent's origin.
            Host.Build.Set(game, "LevelManager", levels.gameObject, "LevelManagerUIElement", ui, "MainCamera", camera.gameObject,
                "BackgroundCamera", background.gameObject, "UICarControls", controls, "CarContainer", carContainer,
                "CarContainerSavedCopy", Host.Build.Object("CarContainerSavedCopy"), "messageBoxObj", splashes.splashMessageBox.gameObject,
                "btnDvelopMenu", Button("BtnDevMenu", buttons), "versionText", Host.Build.Text("Version", buttons),
                "BtnPlay", Button("BtnPlay", buttons, 9f, -5f), "BtnMainMenu", Button("BtnMainMenu", buttons, -11f, 6f),
                "BtnReset", Button("BtnReset", controls.transform), "BtnClear", Button("BtnClear", buttons, 9f, 5f),
                "BtnGarage", Button("BtnGarage", buttons, 9f, 3f), "BtnShare", Button("BtnShare", buttons),
                "BtnPause", Button("BtnPause", controls.transform), "btnShop", Button("BtnShop", buttons, -11f, 4f),
                "btnWatchDailyReplays", Button("BtnWatchReplays", buttons), "btnSpecialEventTimer", Host.Build.Button<BtnSpecialEventTimer>("BtnSpecialEvent", buttons),
                "btnGameEventTimer", Host.Build.Button<BtnGameEventTimer>("BtnGameEvent", buttons), "ShopAvalibleFlag", shopFlag,
                "criticalAltitudeBooble", altitude, "messageBooble", Booble("MessageBooble", ui.transform),
                "roverDataModel", model, "buildAreaUIView", view, "partManager", partManager, "cameraPlanet", planet, "cameraBG", background,
                "rateMeSplash", splashes.splashRateMe);
            // This is read back from GameController after the Set, so it is the button just made
            // under Buttons.
            game.btnWatchDailyReplays.gameObject.SetActive(false);
            // Both event timers get the same two parts: a shadowed "Timer" text and an icon sprite
            // on the button's own object.
            foreach (BaseButton timer in new BaseButton[] { game.btnSpecialEventTimer, game.btnGameEventTimer })
            {
                Host.Build.Set(timer, "timerTextMesh", Shadow("Timer", timer.transform), "iconEvent", timer.gameObject.AddComponent<tk2dSprite>());
            }
        }

        /// <summary>The splash stack and the splashes the construction opens.</summary>
        private static SplashController Splashes()
        {
            // Everything below is parented under this root, so moving it moves every splash.
            SplashController splashes = Host.Build.Add<SplashController>("Splashes");
            Transform root = splashes.transform;
            // At z -20 the splashes lie between the camera (-30) and the scene (0).
            root.position = new Vector3(0f, 0f, -20f);

            MessageBox message = Host.Build.Add<MessageBox>("MessageBox", root);
            Host.Build.Set(message, "messageText", Host.Build.Text("MessageText", message.transform),
                "okBtn", Button("BtnOk", message.transform), "cancelBtn", Button("BtnCancel", message.transform));
            // Inactive in the scene: GameController activates it, and its Awake hides it again.
            message.gameObject.SetActive(false);
            splashes.splashMessageBox = message;

            // The scene's yes/no dialog is the template the scripts copy (YesNoMessageBox.Instantiate).
            YesNoMessageBox yesNo = Host.Build.Add<YesNoMessageBox>("YesNoMessageBox", root);
            Host.Build.Set(yesNo, "headerText", Host.Build.Text("Header", yesNo.transform), "messageText", Host.Build.Text("Question", yesNo.transform),
                "yesBtn", Button("BtnYes", yesNo.transform, -2f, -2f), "noBtn", Button("BtnNo", yesNo.transform, 2f, -2f));
            // Kept inactive, like the message box above.
            yesNo.gameObject.SetActive(false);
            splashes.splashYesNoMessageBox = yesNo;

            SplashGarage garage = Host.Build.Add<SplashGarage>("SplashGarage", root);
            Host.Build.Set(garage, "btnClose", Button("BtnCloseGarage", garage.transform, 11f, 6f));
            GarageController garageController = Host.Build.Add<GarageController>("Garage", garage.transform);
            // One RoverCell prefab is shared by all three rover views.
            tk2dSprite cell = Host.Build.Prefab<tk2dSprite>("RoverCell");
            // SlotNumber runs from 1 to 3, matching the fields "slot1" to "slot3" set on
            // GarageController.
            for (int i = 1; i <= 3; i++)
            {
                GarageSlot slot = Host.Build.Add<GarageSlot>("GarageSlot" + i, garageController.transform);
                // (i - 2) * 7 centres the middle slot, so slots 1, 2 and 3 sit at x -7, 0 and 7.
                slot.transform.localPosition = new Vector3((i - 2) * 7f, 0f, 0f);
                RC2.ViewOfRover rover = Host.Build.Add<RC2.ViewOfRover>("RoverView", slot.transform);
                Host.Build.Set(rover, "cellPref", cell);
                Host.Build.Set(slot, "SlotNumber", i, "SaveButton", Button("BtnSave", slot.transform, -1.5f, -3f),
                    "LoadButton", Button("BtnLoad", slot.transform, 1.5f, -3f), "BuyButton", Button("BtnBuy", slot.transform, 0f, -3f),
                    "buildZoneAnchor", rover.transform, "slotCostTextmesh", Shadow("SlotPrice", slot.transform), "view", rover);
                Host.Build.Set(garageController, "slot" + i, slot);
            }
            splashes.splashGarage = garage;

            // Only its counts are read on the build screen (the shop's "!" flag); it stays closed.
            RC.UI.SplashCategoryShop shop = Host.Build.Add<RC.UI.SplashCategoryShop>("SplashCategoryShop", root);
            shop.gameObject.SetActive(false);
            splashes.splashCategoryShop = shop;
            // GameController opens these on the build screen: the hints after the tutorial and, from
            // the race counts the config names, the support info and the rate-me question. The rover
            // builder opens the drive screen's hints: the tutorial race's and the first turbine's.
            splashes.splashTutorial_1 = ShopScene.Tutorial("SplashTutorial_1", root);
            splashes.splashTutorial_2 = ShopScene.Tutorial("SplashTutorial_2", root);
            splashes.splashTutorial_3 = ShopScene.Tutorial("SplashTutorial_3", root);
            splashes.splashTutorial_4 = ShopScene.Tutorial("SplashTutorial_4", root);
            // Both splashes are made through the menu scene's helper and start inactive until
            // GameController opens them.
            splashes.splashRateMe = MenuNewScene.Splash<RateMe>(splashes);
            splashes.splashRateMe.gameObject.SetActive(false);
            splashes.splashHelpShiftInfo = MenuNewScene.Splash<SplashHelpshiftInfo>(splashes);
            splashes.splashHelpShiftInfo.gameObject.SetActive(false);
            // The shop and online splashes join the same stack after the tutorials.
            ShopScene.Game(splashes);
            OnlineScene.Splashes(splashes);
            return splashes;
        }

        /// <summary>Grid, tray, drag proxies, upgrade popup, pilot, arrow and centre-of-mass rulers.</summary>
        private static void BuildArea(BuildAreaUIView view, RoverDataModel model, Transform carContainer)
        {
            Transform root = view.transform;
            Transform zone = Host.Build.Object("ConstructionZone", root).transform;
            // The grid sits 1.5 below the view's root and the tray 5.8 below it, so the tray runs
            // beneath the grid.
            zone.localPosition = new Vector3(0f, -1.5f, 0f);

            GameObject tray = Host.Build.Object("PartsTray", root);
            tray.transform.localPosition = new Vector3(0f, -5.8f, 0f);
            // The tray carries its own camera anchor, scrollable area and collider, and the view
            // gets all three. TrayContent is the scrolled content, with PartsZone inside it.
            tk2dCameraAnchor anchor = tray.AddComponent<tk2dCameraAnchor>();
            tk2dUIScrollableArea scroll = tray.AddComponent<tk2dUIScrollableArea>();
            BoxCollider scrollCollider = tray.AddComponent<BoxCollider>();
            Transform content = Host.Build.Object("TrayContent", tray.transform).transform;
            Transform partsZone = Host.Build.Object("PartsZone", content).transform;
            // There are no fixed service buttons: this is an empty array, not null.
            SimpleBtn[] service = new SimpleBtn[0];

            UpgradeMenuSplash upgrade = UpgradeMenu(root);
            Hero hero = Host.Build.Add<Hero>("Pilot", root);
            Host.Build.Set(hero, "helmet", Host.Build.Add<tk2dSprite>("Helmet", hero.transform), "topPart", Host.Build.Add<tk2dSprite>("Suit", hero.transform),
                "bottomPart", Host.Build.Add<tk2dSprite>("Boots", hero.transform), "cockpit", Host.Build.Add<tk2dSprite>("Cockpit", hero.transform));
            hero.gameObject.SetActive(false);
            tk2dSprite arrow = Host.Build.Add<tk2dSprite>("ArrowRed", root);
            arrow.gameObject.SetActive(false);

            // The rulers sit in the grid's space: the arrows move by the grid's cell pitch (1.15).
            CenterOfMassAxis axisX = Host.Build.Add<CenterOfMassAxis>("CenterOfMassX", zone);
            axisX.transform.localPosition = new Vector3(0f, -1f, 0f);
            Host.Build.Set(axisX, "arrow", Host.Build.Add<tk2dSprite>("ArrowX", axisX.transform).transform, "axis", CenterOfMassAxis.Axis.X, "origin", -5.25f);
            CenterOfMassAxis axisY = Host.Build.Add<CenterOfMassAxis>("CenterOfMassY", zone);
            axisY.transform.localPosition = new Vector3(-6.5f, 0f, 0f);
            Host.Build.Set(axisY, "arrow", Host.Build.Add<tk2dSprite>("ArrowY", axisY.transform).transform, "axis", CenterOfMassAxis.Axis.Y, "origin", 0f);

            Host.Build.Set(view, "partsZoneTr", partsZone, "carContainerTr", carContainer, "constructionZoneTr", zone, "arrowRed", arrow.transform,
                "upgradeMenuSplash", upgrade, "heroIcon", hero, "dndObject", Dnd("DraggedPart", root), "dndFlightObject", Dnd("ReturningPart", root),
                "staticServiceBtns", service, "btnPartPref", PartButton(), "btnPartSlotPref", SlotButton(), "partZoneControllerAnchor", anchor,
                "scrollablePartZoneController", scroll, "trScrollingContentOffset", content,
                "tutorialSpriteUpdPosition", Host.Build.Object("TutorialUpgradePoint", root).transform,
                "tutorialSpriteDnDPosition", Host.Build.Object("TutorialDragPoint", root).transform, "scrollAreaCollider", scrollCollider,
                "roverDataModel", model, "centerOfMassX", axisX, "centerOfMassY", axisY);
            // GridNames goes on the view's root, so the GetComponentsInChildren calls in its
            // LateUpdate reach both the grid slots and the tray buttons made under it at run time.
            root.gameObject.AddComponent<GridNames>();
        }

        /// <summary>
        /// A drag proxy is an icon sprite on an inactive object. The view gets two: one for the
        /// dragged part and one for a part returning to the tray.
        /// </summary>
        private static PartDnd Dnd(string name, Transform parent)
        {
            PartDnd dnd = Host.Build.Add<PartDnd>(name, parent);
            Host.Build.Set(dnd, "icon", Host.Build.Add<tk2dSprite>("Icon", dnd.transform));
            dnd.gameObject.SetActive(false);
            return dnd;
        }

        /// <summary>Tray button prefab: icon, count, upgrade badge, level bar and lock.</summary>
        private static BtnPart PartButton()
        {
            BtnPart button = Host.Build.Prefab<BtnPart>("BtnPart");
            // The BoxCollider added next is what this tk2dUIItem is hit through. The same item
            // goes to uiItemPart.
            tk2dUIItem item = button.gameObject.AddComponent<tk2dUIItem>();
            button.gameObject.AddComponent<BoxCollider>();
            GameObject locked = Host.Build.Object("Locked", button.transform);
            Host.Build.Set(button, "icon", Host.Build.Add<tk2dSprite>("Icon", button.transform), "background", Host.Build.Add<tk2dSprite>("Background", button.transform),
                "iconPartState", Host.Build.Add<tk2dSprite>("UpgradeBadge", button.transform), "uiItemPart", item,
                "countMeth", Host.Build.Text("Count", button.transform), "lvlProgressBar", Host.Build.Add<tk2dClippedSprite>("LevelBar", button.transform),
                "lockedView", locked);
            return button;
        }

        /// <summary>Grid slot prefab on the picking layer; its collider covers the whole cell pitch.</summary>
        private static BtnPartSlot SlotButton()
        {
            BtnPartSlot slot = Host.Build.Prefab<BtnPartSlot>("BtnPartSlot");
            // Without layer 15 the build area's picking mask misses the slot.
            slot.gameObject.layer = SlotLayer;
            tk2dUIItem item = slot.gameObject.AddComponent<tk2dUIItem>();
            // 1.15 is the grid's cell pitch, so neighbouring slot colliders meet with no gap even
            // though the cell sprites are one unit.
            slot.gameObject.AddComponent<BoxCollider>().size = new Vector3(1.15f, 1.15f, 0.1f);
            Host.Build.Set(slot, "icon", Host.Build.Add<tk2dSprite>("Icon", slot.transform), "background", Host.Build.Add<tk2dSprite>("Background", slot.transform),
                "uiItemSlot", item);
            return slot;
        }

        /// <summary>The part upgrade popup: name, level, four property rows, price and buy button.</summary>
        private static UpgradeMenuSplash UpgradeMenu(Transform parent)
        {
            UpgradeMenuSplash menu = Host.Build.Add<UpgradeMenuSplash>("UpgradeMenu", parent);
            tk2dUIItem item = menu.gameObject.AddComponent<tk2dUIItem>();
            // The collider and the background both span 6 by 5, so a tap anywhere on the popup
            // lands on its item.
            menu.gameObject.AddComponent<BoxCollider>().size = new Vector3(6f, 5f, 0.1f);
            tk2dSprite background = Host.Build.Add<tk2dSprite>("Background", menu.transform);
            background.scale = new Vector3(6f, 5f, 1f);
            Transform nameRoot = Host.Build.Object("PartNameRoot", menu.transform).transform;
            // There are four rows. Each has its own bar of three clipped sprites: the current
            // value, the gain after an upgrade, and the limit.
            UpgradeMenuSplash.PropertyRow[] rows = new UpgradeMenuSplash.PropertyRow[4];
            for (int i = 0; i < rows.Length; i++)
            {
                Transform row = Host.Build.Object("Property" + i, menu.transform).transform;
                PartUpgradeBar bar = Host.Build.Add<PartUpgradeBar>("Bar", row);
                Host.Build.Set(bar, "currentValue", Host.Build.Add<tk2dClippedSprite>("Current", bar.transform),
                    "differenceAfterUpgrade", Host.Build.Add<tk2dClippedSprite>("Next", bar.transform), "limit", Host.Build.Add<tk2dClippedSprite>("Limit", bar.transform));
                rows[i] = new UpgradeMenuSplash.PropertyRow
                {
                    propertyRowRoot = row, nameMesh = Host.Build.Text("Name", row), valueMesh = Host.Build.Text("Value", row),
                    upgradeMesh = Host.Build.Text("Delta", row), upgradeBar = bar,
                };
            }
            // btnUpgrade and btnUpgradeGo are this item and its object, and the cost text is its
            // child.
            tk2dUIItem buy = Host.Build.Item("BtnUpgrade", menu.transform);
            buy.transform.localPosition = new Vector3(0f, -2f, 0f);
            Host.Build.Set(menu, "background", background, "uiItem", item, "partNameTransform", nameRoot, "partName", Host.Build.Text("PartName", nameRoot),
                "costMesh", Host.Build.Text("UpgradeCost", buy.transform), "textMesh", Host.Build.Text("MaxLevel", menu.transform),
                "upgradeRange", Host.Build.Text("UpgradeLevel", menu.transform), "saleSprite", Host.Build.Add<tk2dSprite>("Sale", menu.transform),
                "propertyRows", rows, "btnUpgrade", buy, "btnUpgradeGo", buy.gameObject);
            return menu;
        }

        /// <summary>One part prefab per part type (the cabin too), as Part, PartProperties and PartPhysics read them.</summary>
        private static PartManager Parts()
        {
            Array types = Enum.GetValues(typeof(CoreDataShop.PartType));
            // The size counts the two skipped members, None and Locked. The array fills in enum
            // order, one prefab per remaining type; any further skipped type would leave a null at
            // the end.
            Part[] parts = new Part[types.Length - 2];
            int n = 0;
            foreach (CoreDataShop.PartType type in types)
            {
                if (type != CoreDataShop.PartType.None && type != CoreDataShop.PartType.Locked)
                {
                    parts[n++] = PartPrefab(type);
                }
            }
            PartManager manager = Host.Build.Add<PartManager>("PartManager");
            Host.Build.Set(manager, "parts", parts);
            return manager;
        }

        /// <summary>
        /// A one-cell part: a body with the shop's mass, a box collider, connectors by kind (frames,
        /// batteries, the cabin and the other modules link on all sides; wheels only upwards), the
        /// kind's special physics and properties (a wheel rolls on a child body) and its PartPhysics.
        /// </summary>
        private static Part PartPrefab(CoreDataShop.PartType type)
        {
            // The prefab takes the enum member's name, and that name also drives the wheel test
            // below.
            Part part = Host.Build.Prefab<Part>(type.ToString());
            GameObject go = part.gameObject;
            Rigidbody2D body = go.AddComponent<Rigidbody2D>();
            // Mass is at least 1, so a shop mass of 0.4, 0 or below becomes 1.
            body.mass = Math.Max(1f, CoreDataShop.GetPartMass(type));
            // This is an ordinal prefix test on the member name: every "wheel_" type counts as a
            // wheel, the dynamo included.
            bool wheel = type.ToString().StartsWith("wheel_", StringComparison.Ordinal);
            if (!wheel)
            {
                // Wheels get no box; their ground contact is the tyre's circle collider. The cabin
                // branch of PlaySide resizes this box, so it must be added before PlaySide runs.
                go.AddComponent<BoxCollider2D>();
            }
            PartSpecialPhysics physics;
            PartSpecialProperties special;
            PlaySide(go, type, wheel, out physics, out special);

            PartProperties properties = new PartProperties
            {
                SpecialPhysics = physics,
                SpecialProperties = special,
                Connectors = new PartProperties.PartConnectors { Top = true, Bottom = !wheel, Left = !wheel, Right = !wheel },
            };
            PartInfo info = new PartInfo { Type = type, IsCabin = type == CoreDataShop.PartType.cabin };
            Connector connector = new Connector();
            Host.Build.Set(connector, "partRigidbody", body);
            Host.Build.Set(part, "info", info, "properties", properties, "connector", connector);
            PartPhysics partPhysics = go.AddComponent<PartPhysics>();
            // The true argument lets Activator use a non-public constructor. Destroible is a plain
            // object held by PartPhysics, not a component.
            object destroible = Activator.CreateInstance(typeof(PartPhysics).Assembly.GetType("RC.CarElement.Destroible"), true);
            Host.Build.Set(destroible, "brokenObjectsPref", new GameObject[0]);
            Host.Build.Set(partPhysics, "part", part, "destroible", destroible);
            // This runs last because it writes health into the properties object already handed to
            // the part.
            PlayStats(part, properties, destroible, type);
            return part;
        }

        /// <summary>The race controls (hidden on the build screen).</summary>
        private static GameObject CarControls(RoverImpact impact)
        {
            CarController controller = Host.Build.Add<CarController>("UICarControls");
            Transform t = controller.transform;
            tk2dUIItem jet = Host.Build.Item("BtnJet", t);
            Host.Build.Set(controller, "BtnForward", Host.Build.Item("BtnForward", t), "BtnBack", Host.Build.Item("BtnBack", t),
                "BtnTurbo", Host.Build.Item("BtnTurbo", t), "BtnJet", jet, "BtnJetSprite", jet.gameObject.AddComponent<tk2dSprite>(),
                "roverImpact", impact);
            // The forward button is read back from the controller, so this is the collider on the
            // item just set.
            Host.Build.Set(controller, "btnForwardCollider", ((tk2dUIItem)Host.Build.Get(controller, "BtnForward")).GetComponent<BoxCollider>());
            return controller.gameObject;
        }

        /// <summary>
        /// Without x and y the button sits at its parent's origin. Its label is a child named after
        /// the button with "Text" added.
        /// </summary>
        private static SimpleBtn Button(string name, Transform parent, float x = 0f, float y = 0f)
        {
            SimpleBtn button = Host.Build.Button<SimpleBtn>(name, parent);
            button.transform.localPosition = new Vector3(x, y, 0f);
            button.btnTextMesh = Host.Build.Text(name + "Text", button.transform);
            return button;
        }

        private static ShadowTextMesh Shadow(string name, Transform parent)
        {
            tk2dTextMesh text = Host.Build.Text(name, parent);
            // The text and its ShadowTextMesh share one object, and the shadow's mainMesh is that
            // text.
            ShadowTextMesh shadow = text.gameObject.AddComponent<ShadowTextMesh>();
            shadow.needToTranslate = false;
            return Host.Build.Set(shadow, "mainMesh", text);
        }

        private static MessageBooble Booble(string name, Transform parent)
        {
            MessageBooble booble = Host.Build.Add<MessageBooble>(name, parent);
            Host.Build.Set(booble, "textMesh", Host.Build.Text(name + "Text", booble.transform));
            // The bubble starts hidden, with its text in a child named after it with "Text" added.
            booble.gameObject.SetActive(false);
            return booble;
        }

        /// <summary>
        /// Names the buttons the build area makes at run time, so that a typed command can point at
        /// them: grid slots "BtnPartSlot_row_column", tray buttons "BtnPart_type".
        /// </summary>
        private sealed class GridNames : MonoBehaviour
        {
            /// <summary>
            /// This runs every frame, after Update, so slots and buttons the view makes or reuses
            /// are renamed from their current state. A slot at PosI 2, PosJ 3 becomes
            /// "BtnPartSlot_2_3".
            /// </summary>
            private void LateUpdate()
            {
                foreach (BtnPartSlot slot in GetComponentsInChildren<BtnPartSlot>())
                {
                    slot.gameObject.name = "BtnPartSlot_" + slot.PosI + "_" + slot.PosJ;
                }
                foreach (BtnPart button in GetComponentsInChildren<BtnPart>())
                {
                    button.gameObject.name = "BtnPart_" + button.CurrentPartType;
                }
            }
        }
    }
}
