/*
 * Base game-mode model that the rest of the game asks for per-mode behavior: which scene to load,
 * how the 5×10 construction grid is built, what happens on restart, finish or failure, and how
 * lives and experience work. Most members are virtual no-ops or permissive defaults (true, 0,
 * null) that subclasses such as GameModeChallenges override. The constructor calls the virtual
 * init, so a subclass sets its id, savable flag and IDataOfGameMode there, before its own
 * constructor body runs. Scene objects are reached through a lazily found GameModeManager shared
 * by all instances.
 */
namespace RC {
    using System.Collections.Generic;
    using RC.CarElement;
    using RC.DataItem;
    using RC.Level;
    using RC.UI;
    using UnityEngine;
    using System;
    using UnityEngine.SceneManagement;
    using SDK;
    using Currency;

    /// <summary>
    /// Game model class, that contains all what is uses during one running level or haning out on main menu.
    /// Will be useful when there will be other game mode.
    /// </summary>
    public class GameMode {
        /// <summary>
        /// Filled on first use of Instance and shared by every game mode.
        /// </summary>
        private static GameModeManager _instance;
        public static class VIEW { public const int construction = GameModeManager.OBJECT_FOR_TURN_OFF; }

        /// <summary>
        /// Lives ("attempts") contract a mode exposes to the UI; LivesWasChanged is the callback
        /// raised when the count changes.
        /// </summary>
        public interface IDataOfGameMode {
            int AttemptsBigIcon { get; }
            int AttemptsSmallIcon { get; }
            CurrencyItem AttemptsPrice { get; }
            void OnBuyAttempts();

            int Attempts { get; set; }
            Action LivesWasChanged { get; set; }
            int MaxAttempts { get; set; }
            float NextAttemptsIn { get; } // <= 0f - don't show the time.
            bool DoesAttemptsExists { get; }
        }

        /// <summary>
        /// Lives data for modes without lives: it starts at 0 attempts, reports DoesAttemptsExists
        /// as false and shows no refill timer.
        /// </summary>
        public class DefaultDataOfGameMode : IDataOfGameMode {
            public const int DEFAULT_MAX_ATTEMPTS = 3;

            /// <summary>
            /// Sentinel meaning maxAttempts has not been set; it only has to differ from any real
            /// maximum.
            /// </summary>
            protected const int ERROR = -947975;

            protected int attempts = 0;
            protected int maxAttempts = ERROR;

            public DefaultDataOfGameMode() {
            }

            public virtual int MaxAttempts {
                get {
                    // An unset maximum is replaced on first read, so it reads as
                    // DEFAULT_MAX_ATTEMPTS (3) from then on.
                    if (maxAttempts == ERROR) {
                        maxAttempts = DEFAULT_MAX_ATTEMPTS;
                    }
                    return maxAttempts;
                }
                set {
                    // Lowering the maximum caps the current attempts by writing the field
                    // directly, so LivesWasChanged is not raised for that cut; 3 attempts with a
                    // new maximum of 1 leaves 1.
                    if (attempts > value) {
                        attempts = value;
                    }

                    maxAttempts = value;
                }
            }

            public Action LivesWasChanged { get; set; }

            public int AttemptsBigIcon {
                get {
                    return 91;
                }
            }

            public int AttemptsSmallIcon {
                get {
                    return 3;
                }
            }

            public virtual float NextAttemptsIn {
                get {
                    return 0;
                }
            }

            public virtual int Attempts {
                get {
                    return this.attempts;
                }
                set {
                    // Only a value different from the stored one raises LivesWasChanged; negative
                    // values are stored as 0, and the count is not capped at MaxAttempts here.
                    if (this.attempts != value) {
                        this.attempts = Mathf.Max(value, 0);
                        if (this.LivesWasChanged != null)
                            this.LivesWasChanged();
                    }
                }
            }
            public CurrencyItem AttemptsPrice {
                get {
                    // Built anew on every read: the price of one life times the number of lives
                    // bought, in coins.
                    return new CurrencyItem(ChallengeData.DailyLivePrice * ChallengeData.LIFE_BUY_COUNT, CurrencyType.COINS);
                }
            }
            public void OnBuyAttempts() {
            }

            public virtual bool DoesAttemptsExists {
                get { return false; }
            }
        }

        /// <summary>
        /// Set by init; subclasses overwrite these in their own init.
        /// </summary>
        protected CoreData.GameModeId id = CoreData.GameModeId.None;
        protected bool savable = true;
        protected IDataOfGameMode data;
        protected bool initPartBtnAnyway = false;
        protected bool canAppendPartBtn = true;

        /// <summary>
        /// The virtual init runs here, before any derived constructor body, so an override can rely
        /// only on field initializers, not on constructor-assigned state.
        /// </summary>
        public GameMode() {
            this.init();
        }

        protected static GameModeManager Instance {
            get {
                // If no GameModeManager is in the scene the field stays null and the search
                // repeats on the next access.
                if (_instance == null) {
                    _instance = GameObject.FindObjectOfType<GameModeManager>();
                }
                return _instance;
            }
        }

        public CoreData.GameModeId Id { get { return this.id; } }

        public bool Savable { get { return this.savable; } }

        public virtual IDataOfGameMode Data { get { return this.data; } }

        public virtual bool TutorialEnable { get { return false; } }

        /// <summary>
        /// Obsolette. GameMode controll building system behavior.
        /// </summary>
        public bool InitPartBtnAnyway { get { return this.initPartBtnAnyway; } }

        /// <summary>
        /// Obsolette. GameMode controll building system behavior.
        /// </summary>
        public bool CanAppendPartBtn { get { return this.canAppendPartBtn; } }
        public virtual bool CanChangeCockpit { get { return true; } }
        public virtual bool CanUseUpgradeMenu { get { return true; } }

        public virtual bool NeedMinimap { get { return true; } }

        /// <summary>
        /// Defaults for a mode without special rules: no id, progress is saved, and
        /// DefaultDataOfGameMode supplies the lives.
        /// </summary>
        protected virtual void init() {
            this.id = CoreData.GameModeId.None;
            this.savable = true;
            this.data = new DefaultDataOfGameMode();
        }

        public virtual void OnEnable() {
        }

		/// <summary>
		/// Switches the global mode back to Normal and starts the first level scene additively; the
		/// returned AsyncOperation lets the caller wait for the load.
		/// </summary>
		public virtual AsyncOperation LoadLevel() {
			CoreData.gameMode = CoreData.GameModes.Normal;
			return SceneManager.LoadSceneAsync(NameOfScene.Lvl_1, LoadSceneMode.Additive);
		}

        /// <summary>
        /// Default part level for modes that do not force one.
        /// </summary>
        public virtual int GetPartLevel(CoreDataShop.PartType partType) { return 0; }

        public virtual string GetLocationName() {
            return CoreData.CurrentLevel.levelName;
        }

        public virtual int SetActivePointerOfPage(Dictionary <Level.Level.LevelName, int> nameLevelPerPosition, int pagesAreaObjectsPointer) {
            // Returns the page position of the current level when one is set and listed; otherwise
            // it moves past the active special-event pages, so pointer 2 with 3 active events
            // gives 5.
            if (!CoreData.CurrentLevelIsNull() && nameLevelPerPosition.ContainsKey((Level.Level.LevelName)CoreData.CurrentLevel.levelID)) {
                return nameLevelPerPosition[(Level.Level.LevelName)CoreData.CurrentLevel.levelID];
            }
            return pagesAreaObjectsPointer + CoreData.ActiveSpecialEvents.Count;
        }

        protected virtual void levelCompleteFirstTime(Level.Level.LevelName levelName) {
        }

        // Is part slot allready by something
        public virtual Dictionary<CoreDataShop.PartType, int> InitPartBtn() {
            // Null means the mode presets no part buttons.
            return null;
        }

        // Is part could be droped is that place now.
        public virtual bool CanDndDrop(BtnPartSlot slot, PartDnd dndObject) {
            // By default every drop is allowed.
            return true;
        }

        // Save location for tutorial
        public virtual void SaveConstructionZone(PartSlot[,] constructionZoneGM, PartSlot slot = null) { }

        // Restor location from tutorial
        public virtual void InitConstructionZone(PartSlot[,] constructionZoneGM, Action<PartSlot> slotWasUpdated) {
        }

        /// <summary>
        /// Fills all 5×10 cells with fresh slots wired to slotWasUpdated, replacing whatever the
        /// grid held, then puts the cabin at the model's default position and recomputes the center
        /// of mass.
        /// </summary>
        protected void initEmptyConstructionZone(RoverDataModel model, BuildAreaUIView buildAreaUIView, PartSlot[,] constructionZoneGM, Action<PartSlot> slotWasUpdated) {
            for (int i = 0; i < 5; i++) {
                for (int j = 0; j < 10; j++) {
                    var slot = new PartSlot(i, j);
                    slot.WasUpdated += slotWasUpdated;
                    constructionZoneGM[i, j] = slot;
                }
            }

            model.SetCabinPosition();
            buildAreaUIView.UpdateCenterOfMass();
        }

        protected void initConstructionZoneByRoverZone(RoverDataModel model, BuildAreaUIView buildAreaUIView, PartSlot[,] constructionZoneGM, Action<PartSlot> slotWasUpdated) {
            // Makes sure only the first cabin found in the preloaded zone moves the model's cabin.
            bool isAlreadyAddedCabin = false;

            for (int i = 0; i < 5; i++) {
                for (int j = 0; j < 10; j++) {
                    var slot = new PartSlot(i, j);
                    slot.WasUpdated += slotWasUpdated;

                    // Only empty cells are filled, so slots already in the grid keep their
                    // content; a fresh slot is built on every pass but stored only when the cell
                    // is empty.
                    if (constructionZoneGM[i, j] == null && CoreData.CarConstructor.PreloadedRoverZone[i, j] != null) {
                        CoreDataShop.PartType typeOfPart = CoreData.CarConstructor.PreloadedRoverZone[i, j].ObjectType;
                        // The first cabin cell only positions the cabin on the model and leaves
                        // the grid cell as it is; any later cabin is placed like an ordinary part.
                        if (typeOfPart == CoreDataShop.PartType.cabin && isAlreadyAddedCabin == false) {
                            model.SetCabinPosition(i, j);
                            isAlreadyAddedCabin = true;
                        } else {
                            var rotatePosition = CoreData.CarConstructor.PreloadedRoverZone[i, j].RotatePosition;
                            // The slot takes the part type, the connectors of that type and the
                            // saved rotation.
                            slot.SetType(typeOfPart, model.GetPartSideConnectors(typeOfPart), rotatePosition, false);
                            constructionZoneGM[i, j] = slot;
                        }
                    } else if (constructionZoneGM[i, j] == null) {
                        constructionZoneGM[i, j] = slot;
                    }
                }
            }

            // Child links are rebuilt only after the whole grid is filled, because a part's cells
            // can point at slots that are set later in the scan.
            this.InitChildPartSlots(constructionZoneGM);
            buildAreaUIView.UpdateCenterOfMass();
        }

        /// <summary>
        /// For each slot holding a real part (not Locked or None), rebuilds allChildSlots as the
        /// grid cells covered by the part prefab's matrix; each matrix cell is rotated by the
        /// slot's rotation and offset from the slot's position, Yoffset on the row and Xoffset on
        /// the column. Empty cells are skipped.
        /// </summary>
        private void InitChildPartSlots(PartSlot[,] constructionZoneGM) {
            for (int i = 0; i < 5; i++) {
                for (int j = 0; j < 10; j++) {
                    if (constructionZoneGM[i, j] == null) {
                        continue;
                    }

                    PartSlot slot = constructionZoneGM[i, j];
                    if (slot.CurrentPartType != CoreDataShop.PartType.Locked && slot.CurrentPartType != CoreDataShop.PartType.None) {
                        Part partPrefab = GameController.Instance.partManager.GetPartPref(slot.CurrentPartType);

                        // Cleared first so that repeated calls do not add duplicate entries.
                        slot.allChildSlots.Clear();
                        foreach (Part.PartMatrixCell partMatrixSell in partPrefab.PartMatrix) {
                            Part.PartMatrixCell newPartMatrixSell = partMatrixSell.GetCellByRotation(slot.GetRotatePosition, partMatrixSell);
                            slot.allChildSlots.Add(constructionZoneGM[slot.PosI + newPartMatrixSell.Yoffset, slot.PosJ + newPartMatrixSell.Xoffset]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// On view enable for all daily game objects.
        /// Allow to set particular game move position and styles.
        /// </summary>
        public virtual void ChallengeMissionOnEnable() {
        }

        /// <summary>
        /// Call evry update when main menu loaded.
        /// </summary>
        public virtual void ChallengeMissionUpdate() {
        }

        /// <summary>
        /// On View disable for all daily game objects.
        /// Allow to restore particular game mode default canvas, camera and view elements.
        /// </summary>
        public virtual void ChallengeMissionOnDisable() {
        }

        public virtual void TryRunGame() {}

        public virtual void TryRestartGame() {
        }

        public virtual void TryRestartFromCheckPoint() { }

        public virtual void RoverBuilderMenu() {}

        public virtual void CarBuild() {
        }

        public virtual void StartGame() {}

        public virtual void ReturnToGame() {}

        public virtual void GameRuning() {}


        public virtual void Pause() {}

        public virtual void PilotDown() {}

        public virtual void FuelEmpty() {}
        public virtual void TimeIsOwer() {}
        public virtual void CriticalAltitude() { }

        public virtual void Restart() {
            // Recording is stopped and level state and black-box stats are cleared before the Game
            // scene is loaded again, so the new run starts from zero.
            EveryplaySDK.StopRecording();
            CoreData.CurrentLevel.clearLevel();
            CarBlackBox.ClearAllStats();
            SceneSwitcher.SwitchToScene(SceneSwitcher.Scene.Game, GameMode.Instance);
        }

        public virtual void ToMainMenu() {}

        public virtual void Finish() {}

        public virtual void OnMileageChanged(ref float oldRecordMileage) {
            // A zero old record means there is no record to beat, so nothing is shown. Once the
            // mileage passes a non-zero record, the bubble and sound play and the caller's record
            // is set to 0 through ref, which limits the message to one per run.
            if (CoreData.CurrentLevel.mileage > oldRecordMileage && oldRecordMileage != 0) {
                GameMode.Instance.NewRecordMessageBooble.ShowBooble(TextPresets.Get(TextPresets.NEW_RECORD), 1.5f);
                oldRecordMileage = 0;
                AudioManager.PlayFx(AudioManager.ClipNameID.Loot_newrecord);
            }
        }

        public virtual LevelEndedConfiguration SplashLevelEnded_Finish() {
            return new LevelEndedConfiguration();
        }

        public virtual bool SplashLevelEnd_WatchReplayBtn { get { return false; } }

        public virtual LevelEndedConfiguration SplashLevelEnded_Failure() {
            return new LevelEndedConfiguration();
        }

        public virtual void SplashLevelEnded_Click() {
        }

        public virtual void SplashPause_SpecialCloseReaction() {
        }


        public virtual void OnFinishFlag() {

        }

        public virtual void OnGetCheckPoint() { }

        public virtual int GetExperienceValueByLevel() {
            return 0;
        }

        public virtual void AddExperienceByLevel() {
        }

        /// <summary>
        /// Uses the name of the LevelName enum member; an id with no member yields its number as
        /// text.
        /// </summary>
        public virtual string GetLevelNameForShareVideo(int levelId) {
            return ((Level.Level.LevelName)(levelId)).ToString();
        }
    }
}
