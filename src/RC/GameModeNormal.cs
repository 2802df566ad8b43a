/*
 * Runs the normal level-play mode. It loads the level scene, restores or seeds the rover
 * construction grid from saved constructor data, checks the build before a run, and builds the
 * failure and finish end screens with coins, experience, distance and record times. Shared state
 * lives in CoreData.CurrentLevel and CoreData.CarConstructor. StartGame creates the
 * "LevelStopwatch", Finish appends its time to RealTimePoint, and SplashLevelEnded_Finish compares
 * that time with the stored record. Both end-screen builders finish with NormalLevelEnd, which
 * sends the result to the planet board.
 */
using RC.UI;
using RC.CarElement;
using RC.DataItem;
using RC.Level;
using RC.RoverPart;
using RC.SDK;
using RC.SDK.AdNetwork;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RC
{
    /// <summary>
    /// Game mode for ordinary levels. Grid code assumes a fixed 5 x 10 construction zone, indexed
    /// [row, column].
    /// </summary>
    public class GameModeNormal : GameMode
    {
        /// <summary>
        /// Stays null until init runs on an instance whose runtime type is exactly GameModeNormal.
        /// </summary>
        private static GameModeNormal self;

		/// <summary>
		/// Конструктор
		/// </summary>
        public GameModeNormal()
        {
            // ничего тут быть не должно
        }

		/// <summary>
		/// Получить ссылку на класс
		/// </summary>
        public static GameModeNormal Self
        {
            get
            {
                // Returns null if no GameModeNormal instance has been initialised yet.
                return self;
            }
        }

		/// <summary>
		/// Определяет будут ли запущены обучающие подсказки в процессе обучения.
		/// </summary>
        public override bool TutorialEnable
        {
            get
            {
                // Tutorial hints are always enabled in this mode.
                return true;
            }
        }

		/// <summary>
		/// Инициализация
		/// </summary>
        protected override void init()
        {
            // обязательно вызываем base.init(), что бы установить базовые значения
            // в том числе self
            base.init();

            // Assigned after base.init() returns, so it replaces any value base.init writes to id.
            id = CoreData.GameModeId.Normal;

			// определяем ссылку на собствунного себя
            // (GameModeTournament's init runs this too; Self stays the Normal mode.)
            if (GetType() == typeof(GameModeNormal))
                self = this;
        }

		/// <summary>
		/// После первого прохождения уровня
		/// </summary>
        protected override void levelCompleteFirstTime(Level.Level.LevelName levelName)
        {
			// если уровня не найдено - выходим
            if (Array.IndexOf(CoreDataSocial.Levels_VisitToNeighbors, levelName) < 0)
            {
                // Levels outside the VisitToNeighbors list cannot change that achievement, so the
                // scan is skipped for them.
                return;
            }

            // The scan runs only when one of the listed levels is completed for the first time.
            CheckLevelsForAchievements();
        }

		/// <summary>
		/// Загрузка уровня
		/// </summary>
        public override AsyncOperation LoadLevel()
        {
			// выполняем асинхронную загрузку сцены уровня
            AsyncOperation load = SceneManager.LoadSceneAsync("Lvl_" + CoreData.CurrentLevel.levelID, LoadSceneMode.Additive);
            // The scene name is "Lvl_" plus the numeric level id, so id 3 loads "Lvl_3". Additive
            // mode keeps the scenes that are already loaded. The caller gets the AsyncOperation to
            // track progress.
            return load;
        }

		/// <summary>
		/// Получить уровень запчасти
		/// </summary>
        public override int GetPartLevel(CoreDataShop.PartType partType)
        {
            // Part levels come straight from GamePartData; this mode does not change them.
            return GamePartData.GetPartLevel(partType);
        }

		/// <summary>
		/// До стуктуре игры нужно, искать соответсвие обозночения мира и конкретного уровня в мире.
		/// В Normal - эти значения менять.
		/// В оригинальной трактовке игры эти значения связаны.
		/// Уровни названы по номеру мира, и их только один в мире
		/// </summary>
        public override string GetLocationName()
        {
            // The enum member name for the numeric id. For an id with no enum member, C# enum
            // ToString gives the number as text.
            return ((Level.Level.LevelName)CoreData.CurrentLevel.levelID).ToString();
        }

        /// <summary>
        /// Gives the page position stored for the current level. Gives 0 when there is no current
        /// level or the map has no entry for it.
        /// </summary>
        public override int SetActivePointerOfPage(Dictionary<Level.Level.LevelName, int> nameLevelPerPosition, int pagesAreaObjectsPointer)
        {
            if (!CoreData.CurrentLevelIsNull() &&
                nameLevelPerPosition.ContainsKey((Level.Level.LevelName)CoreData.CurrentLevel.levelID))
            {
                return nameLevelPerPosition[(Level.Level.LevelName)CoreData.CurrentLevel.levelID];
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Sets the VisitToNeighbors achievement only when every listed level counts as complete. A
        /// level counts as complete if WasComplete is set, or if MaxLenght and RecordMileage are
        /// both positive and within 0.01 of each other. In that second case WasComplete is set to
        /// true as a side effect. A listed level missing from AllLevel counts as incomplete. An
        /// empty list reaches the achievement call at once.
        /// </summary>
        public static void CheckLevelsForAchievements()
        {
            foreach (Level.Level.LevelName curLevel in CoreDataSocial.Levels_VisitToNeighbors)
            {
                bool isUserLevel = CoreData.AllLevel.ContainsKey((int)curLevel);
                bool currentLevelCompleted = false;

				if (isUserLevel)
				{
					LevelData currLevObj = CoreData.AllLevel[(int)curLevel];
					currentLevelCompleted = currLevObj.WasComplete;

					if (!currentLevelCompleted)
					{
						// Example: MaxLenght 500 and RecordMileage 500 give a difference of 0, so
						// the level counts as complete. A RecordMileage of 499.5 misses the 0.01
						// tolerance.
						if (Math.Abs(currLevObj.MaxLenght - currLevObj.RecordMileage) < 0.01f
							&& currLevObj.MaxLenght > 0f 
							&& currLevObj.RecordMileage > 0f)
						{
							currLevObj.WasComplete = currentLevelCompleted = true;
						}
					}

				}

				if (!currentLevelCompleted)
				{
					// Stops at the first incomplete level, so levels after it are not checked or
					// upgraded to WasComplete during this call.
					return;
				}
			}

			// Reached only when the loop found no incomplete level.
			GameCenterSDK.SetAchievements(100, CoreDataSocial.Achievements.VisitToNeighbors);

        }

        public override Dictionary<CoreDataShop.PartType, int> InitPartBtn()
        {
            // The part buttons are built from the player's owned part counts.
            return GamePartData.UserParts;
        }

        public override bool CanDndDrop(BtnPartSlot slot, PartDnd dndObject)
        {
            CoreDataShop.PartType currntPartType = dndObject.CurrntPartType;
            // Parts excluded by the current level cannot be dropped onto any slot.
            bool isNotAvaible = CoreData.CurrentLevel.ExcludeParts.Contains(currntPartType);

			if (isNotAvaible)
			{
				string partNameLocalized = TextPresets.Get(CoreDataShop.AllParts[currntPartType].LocalizationCodeName);
				// The TextPresets.TEXT placeholder in the message template is replaced with the
				// localized part name.
				string messageText = TextPresets.Get(TextPresets.You_use_wrong_parts).Replace(TextPresets.TEXT, partNameLocalized);

				GameMode.Instance.ContructorMessageBooble.ShowBooble(messageText);
				// Rejects the drop after telling the player why.
				return false;
			}

			return true;
        }

        public override void SaveConstructionZone(PartSlot[,] constructionZoneGM, PartSlot slot = null)
        {

            // A null slot means nothing is written to the saved zone.
            if (slot == null)
            {
                return;
            }

            // Stores the part type and rotation at the slot's grid position, replacing any earlier
            // entry for that cell.
            CoreData.CarConstructor.ConstructionZone[slot.PosI, slot.PosJ] =
                new CoreData.CarConstructor.PartShortInfo(slot.CurrentPartType, slot.GetRotatePosition);

            // Because the saved zone is no longer clear, the next InitConstructionZone restores
            // parts from ConstructionZone instead of leaving every slot empty.
            CoreData.CarConstructor.PreloadedRoverZoneIsClear = false;
        }

        public override void InitConstructionZone(PartSlot[,] constructionZoneGM, Action<PartSlot> slotWasUpdated)
        {
            // Order matters. Slots are built and saved parts restored first. Then either the
            // starter rover is seeded or the cabin is placed. Child slots are linked after every
            // part type is set, because that step reads CurrentPartType. The centre of mass is
            // updated last.
            RoverDataModel model = GameMode.Instance.RoverDataModel.GetComponent<RoverDataModel>();
            BuildAreaUIView uiController = GameMode.Instance.BuildAreaUIView.GetComponent<BuildAreaUIView>();

            initConstructionZone(model, constructionZoneGM, slotWasUpdated);

            // The "FirstRover" PlayerPrefs key marks that the starter rover was placed. It is set
            // only when seeding actually happens, which needs an empty saved zone.
            if (! PlayerPrefs.HasKey("FirstRover"))
            {
                if (CoreData.CarConstructor.PreloadedRoverZoneIsClear)
                {
                    setFirstLaunchCarConfig(model, constructionZoneGM);
                    PlayerPrefs.SetInt("FirstRover", 1);
                }
            }
            else if (CoreData.CarConstructor.PreloadedRoverZoneIsClear)
            {
                // On later launches with an empty saved zone, only the cabin is placed, through
                // the parameterless SetCabinPosition.
                model.SetCabinPosition();
            }

            InitChildPartSlots(constructionZoneGM);

			uiController.UpdateCenterOfMass();
        }

        /// <summary>
        /// Rebuilds each occupied slot's allChildSlots from its part prefab's PartMatrix. Each
        /// matrix cell is rotated by the slot's rotation and then offset from the slot's own
        /// position. Example: a slot at (2,4) whose rotated cell has Yoffset 0 and Xoffset 1 adds
        /// the slot at (2,5).
        /// </summary>
        private void InitChildPartSlots(PartSlot[,] constructionZoneGM)
        {
            // Same 5 x 10 bounds as initConstructionZone.
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 10; j++)
                {
					// Cells that hold no slot are skipped.
					if (constructionZoneGM[i, j]==null)
					{
						continue;
					}

                    PartSlot startSlot = constructionZoneGM[i, j];
                    // Locked and None cells carry no part, so they get no child slots.
                    if (startSlot.CurrentPartType != CoreDataShop.PartType.Locked && startSlot.CurrentPartType != CoreDataShop.PartType.None)
                    {
                        Part part = GameController.Instance.partManager.GetPartPref(startSlot.CurrentPartType);
                        // Cleared first so repeated calls do not add the same child slots again.
                        startSlot.allChildSlots.Clear();
                        foreach (Part.PartMatrixCell subcell in part.PartMatrix)
                        {
                            Part.PartMatrixCell newCell = subcell.GetCellByRotation(startSlot.GetRotatePosition, subcell);
                            // The offset cell must lie inside the 5 x 10 grid; otherwise the array
                            // access throws IndexOutOfRangeException.
                            startSlot.allChildSlots.Add(constructionZoneGM[startSlot.PosI + newCell.Yoffset, startSlot.PosJ + newCell.Xoffset]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new PartSlot for every cell and subscribes slotWasUpdated to its WasUpdated
        /// event. When the saved zone is not clear, the new slot is thrown away for a cell that
        /// already holds a slot. An empty saved cell keeps the new slot empty. A saved cabin goes
        /// through the model. Any other saved part gets its type and rotation back and is counted
        /// by the model. When the zone is clear, every cell gets the new empty slot.
        /// </summary>
        private void initConstructionZone(RoverDataModel model, PartSlot[,] constructionZoneGM, Action<PartSlot> slotWasUpdated)
        {
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    PartSlot partSlot = new PartSlot(i, j);
                    partSlot.WasUpdated += slotWasUpdated;

                    if (!CoreData.CarConstructor.PreloadedRoverZoneIsClear)
                    {
						// A cell that already holds a slot keeps it, and the new slot is not
						// stored.
						if (constructionZoneGM[i, j] != null)
						{
							continue;
						}

						// если определнной позиции еще нет сохраняем ее как свободную
                        if (CoreData.CarConstructor.ConstructionZone[i, j] == null)
                        {
                            // Stored here and skipped with continue, since the final assignment
                            // below would store the same slot.
                            constructionZoneGM[i, j] = partSlot;
                            continue;
                        }

                        // иначе парсим ее данные
                        CoreDataShop.PartType type = CoreData.CarConstructor.ConstructionZone[i, j].ObjectType;

                        // если это кабина 
                        if (type == CoreDataShop.PartType.cabin)
                        {
                            // The cabin is only placed through the model, which puts its own
                            // slot in the grid; it is not counted by UsePart.
                            model.SetCabinPosition(i, j);
                            // Skips the final store, so the grid keeps whatever the model placed
                            // for the cabin.
                            continue;
                        }
                        else
                        {
                            // получаем осташыеся данные
                            float rotatePosition = CoreData.CarConstructor.ConstructionZone[i, j].RotatePosition;

                            // Restores the saved part type and rotation, using the model's side
                            // connectors for that type.
                            partSlot.SetType(type, model.GetPartSideConnectors(type), rotatePosition, false);

                            // ставим что запчать использована
                            model.UsePart(type);
                        }
                    }
                    // In the non-clear path this stores the restored part's slot. In the clear
                    // path it stores the empty new slot.
                    constructionZoneGM[i, j] = partSlot;

                }
            }

        }

        /// <summary>
        /// если это первый раз, ставим первоначальный конфиг
        /// </summary>
        private void setFirstLaunchCarConfig(RoverDataModel model, PartSlot[,] constructionZoneGM)
        {
            // The cabin is placed first and its position read back, because the starter parts sit
            // relative to it. Example: a cabin at (3,4) puts the box at (3,6), the battery at
            // (3,3) and the wheels at (2,6) and (2,3).
            model.SetCabinPosition();
            Vector2 pos = model.GetCabinPosition();
            // The x component is used as the row index and y as the column index.
            int posI = (int)pos.x;
            int posJ = (int)pos.y;



            // Needs the cabin at row 1 or higher, column 1 or higher, and column 7 or lower, so
            // that every offset stays inside the 5 x 10 grid.
            constructionZoneGM[posI, posJ + 2].SetType(CoreDataShop.PartType.box_base, model.GetPartSideConnectors(CoreDataShop.PartType.box_base));
            constructionZoneGM[posI, posJ - 1].SetType(CoreDataShop.PartType.battery_base, model.GetPartSideConnectors(CoreDataShop.PartType.battery_base));
            constructionZoneGM[posI - 1, posJ + 2].SetType(CoreDataShop.PartType.wheel_base, model.GetPartSideConnectors(CoreDataShop.PartType.wheel_base));
            constructionZoneGM[posI - 1, posJ - 1].SetType(CoreDataShop.PartType.wheel_base, model.GetPartSideConnectors(CoreDataShop.PartType.wheel_base));

			// Each placed part is counted once; UsePart is called twice for wheel_base because two
			// wheels are placed. This keeps the model's counts equal to the grid, which TryRunGame
			// checks.
			model.UsePart(CoreDataShop.PartType.box_base);
			model.UsePart(CoreDataShop.PartType.battery_base);
			model.UsePart(CoreDataShop.PartType.wheel_base);
			model.UsePart(CoreDataShop.PartType.wheel_base);
        }

        public override void ChallengeMissionOnEnable()
        {
            // ставим режим постройки
            GameMode.Instance.SwitchObjectsTo(GameMode.VIEW.construction);
        }

        public override void ChallengeMissionOnDisable()
        {
        }

        /// <summary>
        /// Попытка запуска действа
        /// </summary>
        public override void TryRunGame()
        {
            // Three checks run in order, and each returns early on failure: excluded parts, part
            // counts, then an energy module. The attempt counters change and the state moves to
            // startGame only when all three pass.
            RoverDataModel model = GameMode.Instance.RoverDataModel.GetComponent<RoverDataModel>();
            BuildAreaUIView uiController = GameMode.Instance.BuildAreaUIView.GetComponent<BuildAreaUIView>();

            // если в исключениях запрещена деталь, которая используется то - ошибка
            List<string> list = new List<string>();

            foreach (CoreDataShop.PartType part in CoreData.CurrentLevel.ExcludeParts)
            {
                // Collects the localized name of each excluded part the rover uses, so one message
                // can list them all.
                if (model.GetCountOfUsedPart(part) > 0)
                {
                    list.Add(TextPresets.Get(CoreDataShop.AllParts[part].LocalizationCodeName));
                }
            }

			if (list.Count > 0)
			{
				// The names are joined with ", ", giving for example "Wheel, Battery" in the
				// message.
				string partNameLocalized = string.Join(", ", list.ToArray());
				string messageText = TextPresets.Get(TextPresets.You_use_wrong_parts).Replace(TextPresets.TEXT, partNameLocalized);

				GameMode.Instance.ContructorMessageBooble.ShowBooble(messageText);
                return;
            }

            // если запчастсе меньше чем предполагает уровень - то это критическая ошибка, выходим
            foreach (KeyValuePair<CoreDataShop.PartType, int> partItem in GamePartData.UserParts)
            {
                // The run is blocked when the model uses more of a part than the player owns, or
                // more than the shop's CountOfParts for it. Only a warning is logged; the player
                // sees no message.
                int countOfUsed = model.GetCountOfUsedPart(partItem.Key);

                if (countOfUsed > partItem.Value)
                {
                    Debug.LogWarning("GameModeNormal.TryRunGame (406c8f-0) : countOfUsed > partItem.Value");
                    return;
                }

                if (CoreDataShop.AllParts.ContainsKey(partItem.Key))
                {
                    if (CoreDataShop.AllParts[partItem.Key].CountOfParts < countOfUsed)
                    {
                        Debug.LogWarning("GameModeNormal.TryRunGame (406c8f-1) : AllParts.ContainsKey(partItem.Key) && (AllParts[partItem.Key].Prices.Count < countOfUsed)");
                        return;
                    }
                }

            }


            // At least one of the eight listed energy parts must be on the rover; tank_bigfoot
            // counts as one of them.
            if (
                model.GetCountOfUsedPart(CoreDataShop.PartType.battery_base) <= 0 &&
                model.GetCountOfUsedPart(CoreDataShop.PartType.battery_accumulator) <= 0 &&
                model.GetCountOfUsedPart(CoreDataShop.PartType.battery_starterpack) <= 0 &&
                model.GetCountOfUsedPart(CoreDataShop.PartType.tank_bigfoot) <= 0 &&
                model.GetCountOfUsedPart(CoreDataShop.PartType.battery_halloween) <= 0 &&
                model.GetCountOfUsedPart(CoreDataShop.PartType.battery_carbon) <= 0 &&
                model.GetCountOfUsedPart(CoreDataShop.PartType.battery_snowmobile) <= 0 &&
                model.GetCountOfUsedPart(CoreDataShop.PartType.battery_spXmas) <= 0
                )
            {
                // Points the player at the battery_base button as the suggested fix.
                uiController.SetArrowToPartButton(CoreDataShop.PartType.battery_base);

                GameMode.Instance.ContructorMessageBooble.ShowBooble(TextPresets.Get(TextPresets.Need_attach_energy_module), 1);

                if (RC.UI.SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("GameModeNormal.TryRunGame (406c8f-3) : Need attach energy module)");
                }
                return;

            }

            // The attempt counters are raised and saved before the state switches to startGame.
            CoreData.CurrentLevel.countOfTry += 1;
            CoreData.CurrentLevel.totalRaceStarts += 1;

            CoreDataSaver.SaveCurrentLevel();

			// The run itself is driven by gameState; this method only sets it.
			CoreData.gameState = CoreData.GameState.startGame;
        }

        public override void TryRestartGame()
        {
            // Keeps the best flight time.
            if (CoreData.CurrentLevel.flightTime > CoreData.CurrentLevel.recordFlightTime)
            {
                CoreData.CurrentLevel.recordFlightTime = CoreData.CurrentLevel.flightTime;
            }

            // Mileage is truncated to an int before the comparison, so 123.9 counts as 123.
            int mileage = (int)CoreData.CurrentLevel.mileage;
            if (mileage > CoreData.CurrentLevel.recordMileage)
            {
                CoreData.CurrentLevel.recordMileage = mileage;

                // Saved only when mileage sets a record; a new flight-time record alone is not
                // saved here.
                CoreDataSaver.SaveCurrentLevel();
            }
        }

        public override void TryRestartFromCheckPoint()
        {
            // Restarting from a checkpoint sets startGame directly, without the part checks in
            // TryRunGame.
            CoreData.gameState = CoreData.GameState.startGame;
        }

        public override void StartGame()
        {
            // Finish reads this stopwatch; Restart and ToMainMenu delete it.
            GlobalTimeCounter.AddStopwatch("LevelStopwatch");
            RC.SDK.Analytics.Instance.LogEventStartLevel(CoreData.CurrentLevel.levelID);
        }

        public override void Restart()
        {
            base.Restart();
            // Deleted after base.Restart(), so the next StartGame creates a fresh stopwatch.
            GlobalTimeCounter.DeleteStopwatch("LevelStopwatch");
        }

        public override void ToMainMenu()
        {
            // Leaving for the main menu discards the level timer.
            GlobalTimeCounter.DeleteStopwatch("LevelStopwatch");
        }

        /// <summary>
        /// Действие у флага
        /// </summary>
        public override void Finish()
        {

            // Appends this run's time; SplashLevelEnded_Finish reads the last element of
            // RealTimePoint as the run time.
            CoreData.CurrentLevel.RealTimePoint.Add(GlobalTimeCounter.GetTimeOfStopwatch("LevelStopwatch"));

            // увеличиваем счетчик пройденных уровней если миссия не была пройдена
            if (!CoreData.CurrentLevel.missionWasComplete)
            {
                // Counts the level as finished only while its mission is not yet marked complete.
                CoreData.MainData.SeqLocationFinish++;
            }

            CoreData.CurrentLevel.totalFinishLevelCount += 1;
            // Adds the skull boxes still active on the rover at the finish.
            CoreData.CurrentLevel.totalDeliveredSkullFrame += RoverImpact.GetCountOfActivePart(CoreDataShop.PartType.box_skul);
            // Notifies FinishLevelAction subscribers with this level's name.
            FinishLevelAction((RC.Level.Level.LevelName)CoreData.CurrentLevel.levelID);
            Analytics.Instance.LogEventFinishLevel(CoreData.CurrentLevel.levelID, CoreData.gameState, CoreData.CurrentLevel.mileage,
                CoreData.CurrentLevel.countOfRefuel > 0, CoreData.CurrentLevel.totalCoinsCollected, CoreData.CurrentLevel.totalFinishLevelCount);
        }

        /// <summary>
        /// Starts as an empty delegate, so invoking it is valid with no subscribers; listeners
        /// attach with +=.
        /// </summary>
        public static Action<Level.Level.LevelName> FinishLevelAction = delegate (Level.Level.LevelName lvlName) { };

        /// <summary>
        /// Конфигурируем проигрышный оконо
        /// </summary>
        public override UI.LevelEndedConfiguration SplashLevelEnded_Failure()
        {
            UI.LevelEndedConfiguration config = new UI.LevelEndedConfiguration();

            // The header, hint and ad button all depend on the reason the level ended.
            CoreData.GameState state = CoreData.gameState;

            config.headerSprite = UI.SplashLevelEnded.GameStateToHeaderType(state);
            int bonusCoin;
            string hint = null;

            // pilotDown and criticalAltitude get a pilot hint and free-coins ad text. fuelEmpty
            // gets a fuel hint and refuel text. Other states get no hint here.
            switch (state)
            {
                case CoreData.GameState.pilotDown:
                case CoreData.GameState.criticalAltitude:
                    // UnityEngine.Random.Range with int arguments excludes the upper bound, so the
                    // index is always in [0, Count).
                    hint = TextPresets.HintForEndLevel_Pilotdown[UnityEngine.Random.Range(0, TextPresets.HintForEndLevel_Pilotdown.Count)];
                    bonusCoin = CoreData.GetVideoViewBonus(RC.Currency.CurrencyType.COINS);
                    config.adButtonText = string.Format("{0}\n{1}{2}",
                        TextPresets.Get(TextPresets.GET_FREE_COINS),
                        bonusCoin,
                        TextPresets.COINS);
                    break;
                case CoreData.GameState.fuelEmpty:
                    hint = TextPresets.HintForEndLevel_Fuel[UnityEngine.Random.Range(0, TextPresets.HintForEndLevel_Fuel.Count)];
                    config.adButtonText = TextPresets.Get(TextPresets.REFUEL_THE_ROVER);
                    break;
                default:
                    break;
            }

            // In the first session, a first-session hint replaces any hint chosen above.
            if (CoreData.MainData.CountOfStartingGame <= 1)
            {
                hint = TextPresets.HintForEndLevel_FirstSession[UnityEngine.Random.Range(0, TextPresets.HintForEndLevel_FirstSession.Count)];
            }

            config.hintText = TextPresets.GetFormat("^CFFE702FF{0}", hint);
            config.coins = CoreData.CurrentLevel.Coin;

            config.distance = (int)(CoreData.CurrentLevel.mileage);
            // Experience is computed before recordMileage is raised below, because
            // GetExperienceValueByLevel compares against recordMileage. Raising it first would
            // yield 0 experience.
            config.xp = GetExperienceValueByLevel();

            // The distance record changes in memory here; this method does not save it.
            if (config.distance > CoreData.CurrentLevel.recordMileage)
            {
                config.isDistanceBest = true;
                CoreData.CurrentLevel.recordMileage = (int)config.distance;
            }

            // if ad activated window without video - set callback for specific data
            config.AdsForRefuelOrCoins(state, CoreData.GetVideoViewBonus(RC.Currency.CurrencyType.COINS));

            // статистика
            LevelParam level = CoreData.CurrentLevel;
            Analytics.Instance.LogEventFinishLevel(level.levelID, CoreData.gameState, level.mileage, level.countOfRefuel > 0,
                level.totalCoinsCollected, level.totalFinishLevelCount);

            // Called without isFinish, so no time is sent, only the mileage.
            NormalLevelEnd();

            return config;
        }

        /// <summary>
        /// Нужно ли показывать кнопку "Повтор" в стандартном окне проигрыша
        /// </summary>
        public override bool SplashLevelEnd_WatchReplayBtn
        {
            get
            {
                // The replay button is never shown in this mode.
                return false;
            }
        }

        /// <summary>
        /// Конфигурируем выигрышный экран
        /// </summary>
        public override UI.LevelEndedConfiguration SplashLevelEnded_Finish()
        {
            UI.LevelEndedConfiguration config = new UI.LevelEndedConfiguration();
            config.headerSprite = UI.SplashLevelEnded.HeaderType.levelComplete;
            config.distance = (int)(CoreData.CurrentLevel.mileage);
            config.xp = GetExperienceValueByLevel();
            // Stays 0 unless a valid earlier record time exists to compare against.
            config.deltaTime = 0;

            LevelParam level = CoreData.CurrentLevel;
            // The default award applies when the level has no entry in AllLevelsInfo.
            int addCoinsForComplete = 1000;
            Level.Level.LevelName currLevelName = (Level.Level.LevelName)level.levelID;
            int lastRecordTimeCount;
            double recordTime;

			// A repeat completion compares this run's time with the stored record. A first
			// completion makes this run the record.
			if (level.missionWasComplete)
			{
				// если есть запись о том, что уже проходили - берем из нее рекорд
				lastRecordTimeCount = level.RecordTimePoint.Count - 1;
				// Since lastRecordTimeCount is Count - 1, this condition amounts to
				// RecordTimePoint being non-empty.
				if (level.RecordTimePoint.Count > 0 && level.RecordTimePoint.Count > lastRecordTimeCount)
				{
					// The record time is the last element of RecordTimePoint.
					recordTime = level.RecordTimePoint[lastRecordTimeCount];

					if (UI.SplashDevMenu.isLogDebugInfo)
					{
						Debug.Log("GameMode.Configurate : oldRecordTime " + recordTime);
					}

					config.time = level.RealTimePoint[level.RealTimePoint.Count - 1];

					if (UI.SplashDevMenu.isLogDebugInfo)
					{
						Debug.Log("GameMode.Configurate : RealTime " + config.time);
					}

					// A record of 0.1 or less, set against a real run of at least 0.1, is replaced
					// by this run's points, and deltaTime stays 0.
					if ((recordTime <= 0.1f) && (config.time >= 0.1f))
					{
						// известен случай, когда игрок получает награду, за преодоление уровня.
						// До момента когда он первый раз этот уровень преодолевал, его время на прохождение равно 0,
						// и он награду не получал
						// дальнейшие его попытки преодоления уровня подкреплены тем, что время записанное, было больше 0
						// среди них есть попытки внезапно оказавщиеся лучшим результатом кто преодоления уровня
						// мы исправляем рекордное время, если от это несоответствие

						level.RecordTimePoint = level.RealTimePoint.ToList();
					}
					else
					{
						// Example: a run of 52.3 against a record of 55.0 gives -2.7, which makes
						// this run the new record.
						config.deltaTime = config.time - recordTime;
					}

					// если предыдущий результат больше нового - перезаписываем в рекорд
					if (config.deltaTime < 0)
					{
						// ToList builds a separate list, so later appends to RealTimePoint do not
						// change the stored record.
						CoreData.CurrentLevel.RecordTimePoint = CoreData.CurrentLevel.RealTimePoint.ToList();
					}
				}
				else
				{
					// если нет записи о рекорде - записываем текущий результат

					CoreData.CurrentLevel.RecordTimePoint = CoreData.CurrentLevel.RealTimePoint.ToList();
				}

				if (CoreDataShop.AllLevelsInfo.ContainsKey(currLevelName))
				{
					// Repeat completions pay AwardForComplete.
					addCoinsForComplete = CoreDataShop.AllLevelsInfo[currLevelName].AwardForComplete.Money;
				}
			}
			else
			{
				// если это первый раз, то записываем первый раз время, и записываем если запись о прохождении что он был

				level.missionWasComplete = true;
				// On the first completion this run's points become the record.
				level.RecordTimePoint = level.RealTimePoint.ToList();
				if (UI.SplashDevMenu.isLogDebugInfo)
				{
					Debug.Log("GameMode.Configurate : RecordTimePoint count " + level.RecordTimePoint.Count);
				}

				// recordMileage is set to the full level length on the first completion.
				level.recordMileage = level.maxLevelLenght;
				config.time = level.RealTimePoint[level.RealTimePoint.Count - 1];
				// Runs the VisitToNeighbors achievement check for this level.
				levelCompleteFirstTime(currLevelName);

				if (CoreDataShop.AllLevelsInfo.ContainsKey(currLevelName))
				{
					// The first completion pays AwardForFirstComplete instead.
					addCoinsForComplete = CoreDataShop.AllLevelsInfo[currLevelName].AwardForFirstComplete.Money;
				}
			}

            // для козырей перекидываем результаты в GC
            double time;

			// The leaderboard gets the latest record time; nothing is sent when RecordTimePoint is
			// empty.
			if (level.RecordTimePoint.Count > 0)
			{
				time = level.RecordTimePoint[level.RecordTimePoint.Count - 1];
				GameCenterSDK.SetBoardValue(time,  (Level.Level.LevelName)level.levelID);
			}

            // рассчитываем награду плюс за сейв скул фреймы
            int addCoins = CoreDataShop.GetBonusForSkulFrame(level.maxLevelLenght) * RoverImpact.GetCountOfActivePart(CoreDataShop.PartType.box_skul);

            // The skull-frame bonus is the per-frame bonus for this level length times the active
            // skull boxes. An active LevelEnd event of type DoubleCount that includes box_skul
            // doubles it. Example: 50 per frame with 3 frames gives 150, and 300 during the event.
            if (GameEventsData.SomeGameEventIsActive)
            {
                GameEvent activeGameEvent = GameEventsData.ActiveGameEvent;

                if (activeGameEvent.CurrentEventTarget == GameEvent.EventTarget.LevelEnd &&
                      activeGameEvent.HasPart(CoreDataShop.PartType.box_skul) &&
                      activeGameEvent.CurrentEventType == GameEvent.EventType.DoubleCount
                      )
                {
                    addCoins *= 2;
                }
            }

            // The displayed and credited total is the completion award plus the skull-frame bonus.
            addCoinsForComplete += addCoins;

            // Shows BONUS and the total in the highlight colour, followed by the coin label in
            // white.
            config.hintText = TextPresets.GetFormat("^CFFE702FF{0} " + addCoinsForComplete + "^CFFFFFFFF" + TextPresets.COINS, TextPresets.BONUS);

            // AD
            // for custom complete window - let's set specific data and callback
            config.AdForCrystalOrCoins(CoreData.GetVideoViewBonus(RC.Currency.CurrencyType.CRYSTALS), MobMediationManager.ADZones.winCrystals,
                CoreData.GetVideoViewBonus(RC.Currency.CurrencyType.COINS), MobMediationManager.ADZones.winCoins);


            // Credited before config.coins is read, so the screen shows the balance including this
            // award.
            level.addCoin(addCoinsForComplete);
            config.coins = CoreData.CurrentLevel.Coin;

            // isFinish true lets NormalLevelEnd send the finish time with the mileage.
            NormalLevelEnd(true);

            // Logs the credited amount together with the resulting coin balance.
            RC.SDK.Analytics.Instance.LogEventBalanceChange(RC.Currency.CurrencyManager.REASON_OF_CHANGE.level_complete_coins,  addCoinsForComplete, RC.Currency.CurrencyManager.GetCurrency(RC.Currency.CurrencyType.COINS).BalanceItem);

            return config;
        }

        /// <summary>
        /// Особый случай, когда на сплах выходят через кнопку "назад"
        /// </summary>
        public override void SplashPause_SpecialCloseReaction()
        {
            // Applies the same record update as TryRestartGame when the pause screen is closed
            // with the back button.
            if (CoreData.CurrentLevel.flightTime > CoreData.CurrentLevel.recordFlightTime)
            {
                CoreData.CurrentLevel.recordFlightTime = CoreData.CurrentLevel.flightTime;
            }

            int mileage = (int)CoreData.CurrentLevel.mileage;
            if (mileage > CoreData.CurrentLevel.recordMileage)
            {
                CoreData.CurrentLevel.recordMileage = mileage;
                CoreDataSaver.SaveCurrentLevel();
            }
        }

        public override void OnFinishFlag()
        {
            // Saves level data when the finish flag is reached.
            CoreDataSaver.SaveCurrentLevel();
        }

        public override void OnGetCheckPoint()
        {
        }

        /// <summary>
        /// Функция исполняемая при нажатии кнопки на экране потери/выигрения
        /// </summary>
        public override void SplashLevelEnded_Click()
        {
			// если это кнопка финиш - то уровень пройден, переходим в меню выбора
			if (CoreData.gameState == CoreData.GameState.finish)
			{
				// After a finish, the button returns to level selection; every other end state
				// restarts the level.
				CoreData.gameState = CoreData.GameState.mainMenu;
			}
			else
			{
				// иначе переходим в состояние "возобновить"
				CoreData.gameState = CoreData.GameState.restart;
			}

        }



        /// <summary>
        /// Sends the truncated mileage, an optional time and the rover layout string to the planet
        /// board. Nothing is sent when the mileage is 0 or less.
        /// </summary>
        private void NormalLevelEnd(bool isFinish = false)
        {
            int mileage = (int)CoreData.CurrentLevel.mileage;
            if (mileage <= 0)
            {
                return;
            }

            double time = 0;
            bool isTime = false;

            // записываем время только если это полное прохождение, не рестарт
            if (CoreData.CurrentLevel.missionWasComplete)
            {
                // A time is sent only for a finish of a level whose mission is complete and which
                // has time points. SplashLevelEnded_Finish sets missionWasComplete before calling
                // here, so a first completion also sends its time.
                if (isFinish && CoreData.CurrentLevel.RealTimePoint.Count > 0)
                {
                    time = CoreData.CurrentLevel.RealTimePoint[CoreData.CurrentLevel.RealTimePoint.Count - 1];
                    isTime = true;
                }
            }

            // With Game Center initialised and a non-empty user id, the result goes out under that
            // name and id, and the method returns. Otherwise it falls back to "No name" and the
            // device's unique identifier.
            if (GameCenterManager.WasInit )
            {
                string userID = GameCenterManager.Instance.GetUserID();
                if (userID.Length > 0 && !userID.Equals(string.Empty))
                {
                    SyncManager.SendPlanetBoardData(
                        GameCenterManager.Instance.GetUserName(),
                        userID,
                        CoreData.CurrentLevel.levelID,
                        mileage,
                        isTime,
                        time,
                        CoreData.CarConstructor.GetRoveZoneString());
                    return;
                }

            }

			// The fallback send, used when Game Center is not initialised or gives no user id.
			SyncManager.SendPlanetBoardData(
				"No name",
				SystemInfo.deviceUniqueIdentifier,
				CoreData.CurrentLevel.levelID,
				mileage,
				isTime,
				time,
				CoreData.CarConstructor.GetRoveZoneString());

            if (UI.SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("GameModeNormal.NormalLevelEnd : GC not inited, results will send fake username and id");
            }

        }



        /// <summary>
        /// определяем какой опыт получим за поход
        /// </summary>
        public override int GetExperienceValueByLevel()
        {
            // Experience is 0 unless the level is in AllLevelsInfo, its mission is not yet
            // complete and the truncated mileage beats recordMileage. The amount comes from
            // getExpByMeters applied to the gain. Example: mileage 350.7 gives 350, so a record of
            // 200 yields a 150-metre gain.
            int exp = 0;
            Level.Level.LevelName currLevelName = (Level.Level.LevelName)CoreData.CurrentLevel.levelID;
            if (CoreDataShop.AllLevelsInfo.ContainsKey(currLevelName))
            {
                int meters = (int)CoreData.CurrentLevel.mileage;

                if (meters > CoreData.CurrentLevel.recordMileage &&
                    !CoreData.CurrentLevel.missionWasComplete)
                {
                    // The earlier check already makes the difference positive.
                    exp = CoreDataShop.AllLevelsInfo[currLevelName].getExpByMeters(Math.Abs(meters - CoreData.CurrentLevel.recordMileage));
                }
            }
            return exp;
        }

        /// <summary>
        /// добавляет опыт за дистанцию
        /// </summary>
        public override void AddExperienceByLevel()
        {
            // Uses the same rules as the end screens, so the experience added matches what the
            // screen showed, as long as recordMileage and missionWasComplete have not changed in
            // between.
            int exp = GetExperienceValueByLevel();
            if (exp > 0)
            {
                // Zero experience is never passed to ExperienceManager; the reason is recorded as
                // the planet reason's name.
                ExperienceManager.AddExperience(
                new ExperienceItem(exp),
                ExperienceManager.REASON_OF_CHANGE.planet.ToString());
            }
        }






    }
}
