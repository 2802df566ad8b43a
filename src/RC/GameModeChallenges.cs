/*
 * Moon challenge mode: a sequence of numbered levels loaded as scenes named NameOfScene.Day_ plus
 * the id, played with limited lives and a fixed rover from the daily mission data. ChallengeData
 * serves both as the per-level status store and as the mode's IDataOfGameMode, so every change to
 * lives goes through it. ChallengeMissionOnEnable fixes the coin and XP reward for the selected
 * ChallengeId, and the level-end splashes and AddExperienceByLevel later pay out those values, XP
 * only on a finish. Static helpers hold the level-count cache, the tier unlock table and the
 * parsing of saved level statuses.
 */
namespace RC {
    using DataItem;
    using Currency;
    using UI;
    using Level;
    using System;
    using System.Collections.Generic;
    using CarElement;
    using UnityEngine;
    using System.Xml.Serialization;
    using UnityEngine.SceneManagement;
    using SDK;
    using System.Linq;

    public class GameModeChallenges : GameMode {

        /// <summary>
        /// Set in init to the most recently constructed instance.
        /// </summary>
        private static GameModeChallenges self;

        public static GameModeChallenges Self {
            get { return self; }
        }

        //Moon
        private int challengeId;
        /// <summary>
        /// Created in init and also assigned as data, so Data and ChallengeData are the same
        /// object.
        /// </summary>
        protected ChallengeData challengeData;
        /// <summary>
        /// Coin and XP rewards for the current ChallengeId, set in ChallengeMissionOnEnable and
        /// read when the level ends.
        /// </summary>
        protected int reward;
        protected int xpReward;

        /// <summary>
        /// -1 means the levels have not been counted yet.
        /// </summary>
        private static int countOfLevels = -1;
        /// <summary>
        /// Level needed to unlock each tier, indexed by tier number minus one; these 16 defaults
        /// stay until LevelToUnlockTier or SetLevelToUnlockTier replace them.
        /// </summary>
        private static List<int> _levelToUnlockTierCache = new List<int>{1, 6, 9, 13, 15, 17, 19 , 21, 23, 24, 25, 26, 27, 28 , 29, 30};


        public int ChallengeId {
            get {
                return this.challengeId;
            }
            set {
                // Ids are one-based and clamped into 1..number of levels in ChallengeData, so 0
                // becomes 1 and 999 with 30 levels becomes 30; ChallengeData must exist before the
                // setter is used.
                this.challengeId = Mathf.Clamp(value, 1, this.ChallengeData.LevelsStatus.Length);
            }
        }

        public virtual ChallengeData ChallengeData {
            get {
                return this.challengeData;
            }
        }

        public virtual string ChallengeName {
            get { return TextPresets.Challenges; }
        }

        public override bool CanChangeCockpit { get { return false; } }

        public static int CountOfLevels {
            get {
				// Counted once through the loader and cached for the rest of the session.
				if (countOfLevels < 0) {
					countOfLevels = CoreDataLoader.CountOfChallengeLevels(NameOfScene.Day_);
                    if (SplashDevMenu.isLogDebugInfo) {
                        UnityEngine.Debug.Log("GameModeDaily.CountOfLevels (d7b00) : countOfLevels : " + countOfLevels);
                    }
				}
                return countOfLevels;
            }
        }

        public static int[] LevelToUnlockTier {
            set {
                // Null is ignored; any other array replaces the whole table.
                if (value == null)
                    return;
                _levelToUnlockTierCache.Clear();
                _levelToUnlockTierCache.AddRange(value);
            }
        }

        public static int LevelToUnlockTierCount {
            get { return _levelToUnlockTierCache.Count; }
        }

        public static void SetLevelToUnlockTier(int tierNumber, int level) {
            int zeroTireNumber = tierNumber - 1;
            // Pads the list with the given level until the one-based tier has a slot, then writes
            // it; with 16 entries, tier 18 appends two entries and sets the second, so tier 17
            // also gets that level.
            while (zeroTireNumber >= _levelToUnlockTierCache.Count) {
                _levelToUnlockTierCache.Add(level);
            }
            _levelToUnlockTierCache[zeroTireNumber] = level;
        }

        public static int GetLevelToUnlockTier(int tierNumber) {
            int tireTier = tierNumber - 1;
            // Tiers past the end of the table reuse its last entry.
            if (tireTier >= _levelToUnlockTierCache.Count) {
                return _levelToUnlockTierCache.Last();
            } else {
                return _levelToUnlockTierCache[tireTier];
            }
        }

        protected override void init() {
            // Runs from the base constructor; progress in this mode is not savable.
            self = this;
            this.id = CoreData.GameModeId.Moon;
            this.savable = false;
            this.challengeData = new ChallengeData("Moon");
            this.data = this.challengeData;
        }

        public override Dictionary<CoreDataShop.PartType, int> InitPartBtn() {
            // Hides the rover mass indicator; null means no part buttons are preset.
            GameMode.Instance.RoverMassIndicator.gameObject.SetActive(false);
            return null;
        }

        /// <summary>
        /// The scene name is the prefix followed by the current id, so id 7 loads the prefix plus
        /// "7".
        /// </summary>
        public override AsyncOperation LoadLevel() {
            return SceneManager.LoadSceneAsync(
                NameOfScene.Day_ + ChallengeId.ToString(),
                LoadSceneMode.Additive);
        }

        /// <summary>
        /// Every part counts as level 5 in this mode, whatever its real upgrades.
        /// </summary>
        public override int GetPartLevel(CoreDataShop.PartType partType) { return 5; }

        public override int SetActivePointerOfPage(Dictionary<Level.Level.LevelName, int> nameLevelPerPosition, int pagesAreaObjectsPointer) {
            // Ignores both arguments: the page index is the number of active special events, or 0
            // when there are none.
            if (CoreData.ActiveSpecialEvents.Count > 0) {
                return CoreData.ActiveSpecialEvents.Count;
            }
            return 0;
        }

        public override void InitConstructionZone(PartSlot[,] constructionZoneGM, Action<PartSlot> slotWasUpdated) {
            RoverDataModel model = GameMode.Instance.RoverDataModel.GetComponent<RoverDataModel>();
            BuildAreaUIView buildAreaUIView = GameMode.Instance.BuildAreaUIView.GetComponent<BuildAreaUIView>();

            // The daily mission for ChallengeId is loaded first, then the empty grid cells are
            // filled from CoreData.CarConstructor.PreloadedRoverZone.
            CoreDataLoader.LoadDailyMission(ChallengeId);

            initConstructionZoneByRoverZone(model, buildAreaUIView, constructionZoneGM, slotWasUpdated);
        }

        /// <summary>
        /// On view enable for all daily game objects.
        /// Allow to set particular game move position and styles.
        /// </summary>
        public override void ChallengeMissionOnEnable() {
            GameMode.Instance.SwitchObjectsTo(3);
            // Sizes the lock collider to the visible area in world units: screen pixels divided by
            // pixels per meter, scaled by the zoom factor.
            GameMode.Instance.ChallengeMission.LockConstructZoneCollider.size = new Vector3(
                CameraConfig.CameraZoomFactor * CameraConfig.ScreenWidth / CameraConfig.PixelsPerMeter,
                CameraConfig.CameraZoomFactor * CameraConfig.ScreenHeight / CameraConfig.PixelsPerMeter,
                1);
            GameModeManager.ChallengeMissionStruct missionStruct = GameMode.Instance.ChallengeMission;

            string task = TextPresets.Get(TextPresets.COMPLETE_A_COURSE);
            missionStruct.TaskMesh.setText(task);

            // ChallengeId is one-based, so its status sits at index id minus one; replaying a
            // completed level pays neither coins nor XP.
            if (this.ChallengeData.LevelsStatus[this.challengeId - 1] == ChallengeData.ChallengeStatus.COMPLETED) {
                this.reward = 0;
                this.xpReward = 0;
            } else {
                // Ten levels per reward tier: ids 1 to 10 use tier 1 and 11 to 20 use tier 2. XP
                // is the id times CHALLANGE_XP_COEF, truncated to int, the same formula the XP
                // conversion uses.
                int tier = (this.challengeId - 1) / 10;
                this.reward = this.ChallengeData.GetRewardOfTier(tier + 1);
                this.xpReward = (int)(ChallengeData.CHALLANGE_XP_COEF * this.ChallengeId);
            }
            // A double-count event aimed at daily challenges doubles only the coins; XP is
            // unchanged.
            if (GameEventsData.SomeGameEventIsActive) {
                GameEvent gameEvent = GameEventsData.ActiveGameEvent;
                if (gameEvent.CurrentEventTarget == GameEvent.EventTarget.Daily
                    && gameEvent.CurrentEventType == GameEvent.EventType.DoubleCount) {
                    this.reward *= 2;
                }
            }
            // With no coin reward the reward text is hidden.
            if (this.reward == 0) {
                missionStruct.RewardMesh.gameObject.SetActive(false);
            } else {
                // The doubled braces become a literal {0} placeholder, which GetFormat fills with
                // the REWARD label; the amount and COINS are already interpolated.
                string reward = TextPresets.GetFormat($"^CFFE702FF{{0}} {this.reward}^CFFFFFFFF{TextPresets.COINS}", new string[] { TextPresets.REWARD });
                missionStruct.RewardMesh.setText(reward);
            }
            missionStruct.DayMesh.setText(string.Empty);

            Analytics.Instance.LogEventStartChallenge(this.ChallengeId);
        }

        /// <summary>
        /// On View disable for all daily game objects.
        /// Allow to restore particular game mode default canvas, camera and view elements.
        /// </summary>
        public override void ChallengeMissionOnDisable() {
        }

        /// <summary>
        /// Call evry update when main menu loaded.
        /// </summary>
        public override void ChallengeMissionUpdate() {
        }

        private void carBroken(RC.CarElement.Part part) {
            CoreData.gameState = CoreData.GameState.fuelEmpty;
        }

        public override void TryRunGame() {
            // With no lives left the no-lives message is shown and the game state is not changed.
            if (this.Data.Attempts == 0) {
                NoDailyLivesMessage.instance.ShowMessage();
                return;
            }

            // "MoonTry" counts starts since the last finish; DailyFinish deletes it.
            int tryCount = PlayerPrefs.GetInt("MoonTry", 0);
            ++tryCount;
            PlayerPrefs.SetInt("MoonTry", tryCount);
            CoreData.gameState = CoreData.GameState.startGame;
        }

        public override void TryRestartGame() {
            // Each restart costs one life.
            this.Data.Attempts -= 1;
        }

        public override void StartGame() {
            // Counts starts per level and saves the totals right away.
            ChallengeData.TotalCountOfTry[this.ChallengeId - 1]++; // -1 - нумерация от 1. потому -1
            CoreDataSaver.SaveMoonMissionsTotalCountOfTry();
        }

        public override void Finish() {
            // A finish also costs a life, then marks the level COMPLETED before the finish
            // analytics run.
            this.Data.Attempts -= 1;
            this.ChallengeData.SetStatusOfLevel(this.ChallengeId - 1, ChallengeData.ChallengeStatus.COMPLETED);
            this.DailyFinish();
        }

        public override string GetLocationName() {
			return this.ChallengeId.ToString();
        }

        public override void OnMileageChanged(ref float oldRecordMileage) {
        }

        /// <summary>
        /// The reward coins are logged to analytics and then added to the level's coins, so
        /// outputData.coins includes them.
        /// </summary>
        public override LevelEndedConfiguration SplashLevelEnded_Finish() {
            LevelEndedConfiguration outputData = new LevelEndedConfiguration();
            outputData.headerSprite = SplashLevelEnded.HeaderType.challengeComplete;
            if (this.reward > 0) {
                outputData.hintText = TextPresets.GetFormat($"^CFFE702FF{{0}} {this.reward}^CFFFFFFFF{TextPresets.COINS}", new string[] { TextPresets.BONUS });
            }

            Analytics.Instance.LogEventBalanceChange(CurrencyManager.REASON_OF_CHANGE.level_complete_coins,
              this.reward,
              CurrencyManager.GetCurrency(CurrencyType.COINS).BalanceItem
              );
            CoreData.CurrentLevel.addCoin(this.reward);
            outputData.coins = CoreData.CurrentLevel.Coin;
            // The XP shown is xpReward only when the game state is finish.
            outputData.xp = this.GetExperienceValueByLevel();
            outputData.distance = (int)CoreData.CurrentLevel.mileage;
            outputData.enableAdButton = false;

            return outputData;
        }

        public override LevelEndedConfiguration SplashLevelEnded_Failure() {
            LevelEndedConfiguration outputData = new LevelEndedConfiguration();
            outputData.headerSprite = SplashLevelEnded.GameStateToHeaderType(CoreData.gameState);
            // Random.Range with ints excludes the upper bound, so any index of the hint list can
            // be picked.
            outputData.hintText = TextPresets.GetFormat("^CFFE702FF{0}", new string[] { TextPresets.HintForEndLevel_DailyChallenge[UnityEngine.Random.Range(0,TextPresets.HintForEndLevel_DailyChallenge.Count)] });
            outputData.coins = CoreData.CurrentLevel.Coin;
            outputData.xp = this.GetExperienceValueByLevel();
            outputData.distance = (int)CoreData.CurrentLevel.mileage;
            // A failed run costs one life.
            this.Data.Attempts -= 1;
            Analytics.Instance.LogEventFinishChallenge(
                this.ChallengeId,
                CoreData.gameState,
                CoreData.CurrentLevel.mileage,
                CoreData.CurrentLevel.totalCoinsCollected,
                CoreData.CurrentLevel.totalFinishLevelCount
                );
            return outputData;
        }

        public override void SplashLevelEnded_Click() {
            // After a finish the player returns to the main menu; any other outcome restarts the
            // level.
            if (CoreData.gameState == CoreData.GameState.finish) {
                CoreData.gameState = CoreData.GameState.mainMenu;
            } else {
                CoreData.gameState = CoreData.GameState.restart;
            }
        }

        protected void DailyFinish() {

            // Clears the start counter once the level is finished.
            PlayerPrefs.DeleteKey("MoonTry");

            Analytics.Instance.LogEventFinishChallenge(
                this.ChallengeId,
                CoreData.gameState,
                CoreData.CurrentLevel.mileage,
                CoreData.CurrentLevel.totalCoinsCollected,
                CoreData.CurrentLevel.totalFinishLevelCount
                );
        }

        /// <summary>
        /// Closing the pause screen this way costs one life.
        /// </summary>
        public override void SplashPause_SpecialCloseReaction() {
            this.Data.Attempts -= 1;
        }

        /// <summary>
        /// Only a finished run earns XP; any other state gives 0.
        /// </summary>
        public override int GetExperienceValueByLevel() {
            if (CoreData.gameState != CoreData.GameState.finish) {
                return 0;
            }
            return this.xpReward;
        }

        public override void AddExperienceByLevel() {
            if (CoreData.gameState != CoreData.GameState.finish) {
                return;
            }
            // xpReward is 0 for replays, so nothing is granted then.
            if (this.xpReward > 0) {
                ExperienceManager.AddExperience(new ExperienceItem(this.xpReward), ExperienceManager.REASON_OF_CHANGE.challenge.ToString());
            }
        }

        /// <summary>
        /// Ignores levelId and fills the DAY_N text with the current ChallengeId.
        /// </summary>
        public override string GetLevelNameForShareVideo(int levelId) {
            return TextPresets.Get(TextPresets.DAY_N).Replace(TextPresets.NUM, ChallengeId.ToString());
        }
		

        //STATIC MINI-METHODS
        static protected ChallengeData.ChallengeStatus[] challengeLevelsStatusLoaded(string key, int countOfLevels) {
            if (SplashDevMenu.isLogDebugInfo) {
                Debug.Log("GameModeChallenges.challengeLevelsStatusLoaded : Number of  levels is " + countOfLevels);
            }
            // All levels start LOCKED and saved entries override them.
            ChallengeData.ChallengeStatus[] levelsStatus = new ChallengeData.ChallengeStatus[countOfLevels];
            int index;
            for (index = 0; index < countOfLevels; index++) {
                levelsStatus[index] = ChallengeData.ChallengeStatus.LOCKED;
            }
            // The saved format is "index:status" pairs separated by ';', so "0:2;3:1;" sets index
            // 0 to status value 2 and index 3 to value 1; empty pieces, such as after a trailing
            // ';', are skipped, and indexes outside the array are logged and ignored.
            string savedLevelsStatus = PlayerPrefs.GetString(key, null);
            if (savedLevelsStatus != null && !savedLevelsStatus.Equals(string.Empty)) {
                string[] levelsData = savedLevelsStatus.Split(';');
                foreach (string data in levelsData) {
                    if (data.Equals(string.Empty)) {
                        continue;
                    }
                    string[] li = data.Split(':');
                    int i = Convert.ToInt32(li[0]);
                    int l = Convert.ToInt32(li[1]);
                    if (i < 0 || i >= countOfLevels) {
                        Debug.LogWarning("GameModeChallenges.challengeLevelsStatusLoaded : level whith index " + i + " dont exist");
                        continue;
                    }
                    levelsStatus[i] = (ChallengeData.ChallengeStatus)l;
                }
            }
            return levelsStatus;
        }

        protected static int coutnOfChallengeLevels(string challengePrefix) {
            int level = 1;
            // Counts consecutive loadable scenes prefix1, prefix2 and so on, and stops at the
            // first gap; if prefix1 to prefix3 can be loaded it returns 3, and it returns 0 when
            // prefix1 is missing.
            for (; Application.CanStreamedLevelBeLoaded(challengePrefix + level); level++) {; }
            level -= 1;
            return level;
        }
    }
}
