/*
 * Runs a daily special-event game mode with a limited pool of attempts per day and a rotating
 * block of six levels taken from LEVELS_ID. UpdateTimer drives it: it checks that the event is
 * active and network time is known, sets the timer to the next midnight, picks the day's block and
 * refills attempts once per calendar day. The timer's load and expiry callbacks, and NTP date
 * changes while time is unknown, call UpdateTimer again. Level status, last levels, attempts and
 * the last refill date are cached in fields and persisted on each write. Play goes through
 * TryRunGame spending an attempt, LoadLevel and InitConstructionZone using levelId, and Finish and
 * the splash handlers marking completion and paying levelReward in tokens.
 */
using System;
using UnityEngine.SceneManagement;
using RC.Currency;
using RC.Level;
using RC.UI;
using UnityEngine;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;

namespace RC
{
    public class GameModeSpecialEvent : GameMode, GameMode.IDataOfGameMode
    {
		private const int CHALLENGES_PER_DAYS = 6;
		private const int LEVELS_ID_OFFSET = 11;
		private const int LEVELS_ID_LENGTH1 = 14;
		private const int NOT_FOUND = -1;

        #region fields
        /// <summary>
        /// Shared by every instance; null means the statuses have not been loaded yet.
        /// </summary>
        private static ChallengeData.ChallengeStatus[] levelsStatusCache = null;
        /// <summary>
        /// Assigned in init, so Self stays null until an instance has been initialised.
        /// </summary>
        private static GameModeSpecialEvent self = null;
        public System.Action OnLastLevelsChanged;
        #endregion fields

		#region helperFields
        /// <summary>
        /// These start at NOT_FOUND and must be set before play. LoadLevel and InitConstructionZone
        /// read levelId, Finish reads levelIndex, and the reward texts and token payout read
        /// levelReward.
        /// </summary>
        public int levelId = NOT_FOUND, levelIndex = NOT_FOUND, levelReward = NOT_FOUND;
		#endregion helperFields

        #region properties
        public static ChallengeData.ChallengeStatus[] LevelsStatus
        {
            get
            {
                // An empty cache triggers CoreDataLoader.ApplyXmasLevels(null), and the cache is
                // returned as it stands afterwards, so the result depends on that call having
                // stored the array.
                if (levelsStatusCache == null)
                {
                    CoreDataLoader.ApplyXmasLevels(null);
                }
                return levelsStatusCache;
            }
            set
            {
                // Every assignment saves the whole array under the same key, even when the same
                // array is assigned again.
                levelsStatusCache = value;
                CoreDataSaver.SaveChallengLevels(key: "Xmas2016_LevelsStatus", isLevelComplete: levelsStatusCache);
            }
        }

        public static GameModeSpecialEvent Self
        {
            get { return self; }
        }
        #endregion properties

		#region levelSetupAndQueue
        /// <summary>
        /// Read in blocks of CHALLENGES_PER_DAYS, with UpdateTimer choosing each block's start. The
        /// 102 ids here make 17 blocks of six.
        /// </summary>
        public static readonly int[] LEVELS_ID = new int[] { 86, 16, 46, 32, 85, 89, 5, 50, 106, 34, 75,
        137, 98, 60, 7, 125, 40, 133, 62, 53, 33, 9, 115, 104, 11, 10, 4, 67, 24, 129, 55, 65, 2, 103, 25,
        127, 105, 41, 57, 111, 112, 132, 39, 110, 19, 8, 26, 117, 116, 43, 54, 71, 102, 23, 59,
        27, 56, 47, 68, 87, 108, 44, 58, 17, 96, 135, 107, 18, 92, 101, 74, 76, 13, 51, 14, 99, 128,
        136, 38, 31, 42, 3, 123, 134, 93, 18, 1, 113, 64, 36, 6, 21, 97, 70, 121, 131, 48, 22, 109, 82, 45, 72 };

        private static DateTime? lastFreeTokensCache;
        public static DateTime LastFreeTokens
        {
            get
            {
                if (!lastFreeTokensCache.HasValue)
                {
                    // If the stored string is missing or unparseable, TryParse leaves ret at
                    // DateTime.MinValue, and that value is cached.
                    DateTime ret = DateTime.MinValue;
                    DateTime.TryParse(PlayerPrefs.GetString("Xmas2016_LastFreeTokens"), out ret);
                    lastFreeTokensCache = ret;
                }
                return lastFreeTokensCache.Value;
            }
            set
            {
                lastFreeTokensCache = value;
                PlayerPrefs.SetString("Xmas2016_LastFreeTokens", value.ToString());
            }
        }
        #endregion levelSetupAndQueue

        #region Timer

        private bool updateTimerAfterNtpContectCache;
        bool updateTimerAfterNtpContect
        {
            set
            {
                // Subscribes or unsubscribes only when the flag changes, so UpdateTimer is never
                // attached to NTP.DateChanged twice.
                if (updateTimerAfterNtpContectCache == value)
                    return;
                updateTimerAfterNtpContectCache = value;
                if (value)
                    NTP.DateChanged += UpdateTimer<DateTime>;
                else
                    NTP.DateChanged -= UpdateTimer<DateTime>;
            }
        }

        private GlobalTimeCounter.Timer timerCache = null;
        public GlobalTimeCounter.Timer Timer
        {
            get
            {
                if (timerCache == null)
                {
                    // Created once, counting real time only, with load and expiry callbacks that
                    // re-run UpdateTimer. If this first read happens inside UpdateTimer, the
                    // updatingTimer guard makes the nested UpdateTimer call below return at once.
                    timerCache = GlobalTimeCounter.GetOrCreateTimer("Xmas2016Timer");
                    timerCache.OnLoadAction = UpdateTimer<GlobalTimeCounter.Timer>;
                    timerCache.OnTimeHasComeAction = UpdateTimer<GlobalTimeCounter.Timer>;
                    timerCache.type = GlobalTimeCounter.TimerType.OnlyRealtimeTime;
                    UpdateTimer();
                }
                return timerCache;
            }
        }

        private bool updatingTimer;
        /// <summary>
        /// Generic adapter so one method can serve both as the NTP.DateChanged handler and as the
        /// timer callbacks; the argument is ignored.
        /// </summary>
        public void UpdateTimer<T>(T a)
        {
            UpdateTimer();
        }

        public void UpdateTimer()
        {
            // Re-entrancy guard, mainly for the Timer getter calling back into this method; each
            // of the three exits below clears the flag.
            if (updatingTimer)
                return;
            updatingTimer = true;
            if (UI.SplashDevMenu.isLogDebugInfo)
                Debug.Log("GameModeSpecialEvent.UpdateTimer (76d04e-0)");
            var timer = Timer;
            CoreData.FindSpecialEvent();
            // When the event is off, the timer stops and NTP date changes are no longer listened
            // for.
            if (!CoreData.EventActive("Xmas2016"))
            {
                timer.Disable();
                updateTimerAfterNtpContect = false;
                updatingTimer = false;
                return;
            }
            // When network time is not available yet, the timer stops and NTP.DateChanged is
            // listened for, so this method runs again once the date is known.
            if (!NTP.IsOk)
            {
                if (UI.SplashDevMenu.isLogDebugInfo)
                    Debug.Log("GameModeSpecialEvent.UpdateTimer (76d04e-1) !NTP.IsOk");
                timer.Disable();
                updateTimerAfterNtpContect = true;
                updatingTimer = false;
                return;
            }
            updateTimerAfterNtpContect = false;
            DateTime now = NTP.Instance.DateNow;
            DateTime nextMidnight = now.Date.AddDays(1);
            DateTime lastFreeTokens = LastFreeTokens;
            TimeSpan target = nextMidnight - now;
            int day = (int)(now - CoreDataShop.Xmas2016EventItem.StartTime).TotalDays;
            // Whole days since the event start, truncated, cycle through the 17 blocks. Day 0
            // gives 0, shifted to (11 + 0) % 14 = 11, so the block starts at 66. Day 3 gives (11 +
            // 3) % 14 = 0, so it starts at 0. Day 15 is not below 14, stays unshifted and starts
            // at 90.
            int newLastLevels = (day % ((LEVELS_ID.Length) / CHALLENGES_PER_DAYS));
            Debug.LogFormat("GameModeSpecialEvent.UpdateTimer (76d04e-2) day:{0}, newLastLevels:{1}", day, newLastLevels);
            if (newLastLevels < LEVELS_ID_LENGTH1)
            {
                newLastLevels = (LEVELS_ID_OFFSET + newLastLevels) % LEVELS_ID_LENGTH1;
                Debug.LogFormat("GameModeSpecialEvent.UpdateTimer (76d04e-3) day:{0}, newLastLevels:{1}", day, newLastLevels);
            }
            newLastLevels = newLastLevels * CHALLENGES_PER_DAYS;
            Debug.LogFormat("GameModeSpecialEvent.UpdateTimer (76d04e-4) now:{0}, nextMidnight:{1}, lastFreeTokens:{2}, target:{3}, LastLevels:{4}", now, nextMidnight
           , lastFreeTokens, target.ToString(), newLastLevels);
            // Only the day of month is compared with the stored date. When it differs, free tokens
            // are granted, today's date is stored and attempts are refilled to MaxAttempts.
            if (now.Day != lastFreeTokens.Day)
            {
                CoreDataShop.HasFreeTokens = true;
                LastFreeTokens = now.Date;
                Attempts = MaxAttempts;
            }
            // The timer expires at the next midnight of the NTP clock; for example, 18:30 gives
            // 19800 seconds. The expiry callback then re-runs this method for the new day.
            timer.target = (float)target.TotalSeconds;
            // Assigning LastLevels persists it and raises OnLastLevelsChanged every time, even
            // when the block is unchanged.
            LastLevels = newLastLevels;
            timer.Run(0);
            updatingTimer = false;
        }

        private int lastLevelsCache = NOT_FOUND;
        public int LastLevels
        {
            get
            {
                // A negative cache means unread. A stored NOT_FOUND also stays negative, so
                // PlayerPrefs is read again on each access until a valid value is set.
                if (lastLevelsCache < 0)
                {
                    lastLevelsCache = PlayerPrefs.GetInt("Xmas2016LastLevels", NOT_FOUND);
                }
                return lastLevelsCache;
            }
            set
            {
                lastLevelsCache = value;
                PlayerPrefs.SetInt("Xmas2016LastLevels", lastLevelsCache);
                if (OnLastLevelsChanged != null)
                    OnLastLevelsChanged();
            }
        }

        private int attempts = NOT_FOUND;
        public int Attempts
        {
            get
            {
                if (attempts < 0)
                {
                    // Defaults to MaxAttempts when nothing is stored.
                    attempts = PlayerPrefs.GetInt("Xmas2016Attempts", MaxAttempts);
                }
                return attempts;
            }
            set
            {
                // Each write persists the value and raises LivesWasChanged.
                attempts = value;
                PlayerPrefs.SetInt("Xmas2016Attempts", value);
                if (LivesWasChanged != null)
                    LivesWasChanged();
            }
        }
        #endregion Timer

        #region IDataOfGameMode
        public Action LivesWasChanged { get; set; }
        /// <summary>
        /// Fixed at 20; the setter ignores assignments.
        /// </summary>
        public int MaxAttempts
        {
            get { return 20; }
            set { }
        }

        public int AttemptsBigIcon { get { return 87;} }
        public int AttemptsSmallIcon { get {return 92; } }
        /// <summary>
        /// Both return zero; in this class attempts come back only through the daily reset in
        /// UpdateTimer.
        /// </summary>
        public float Interval { get { return 0; } }
        public float NextAttemptsIn { get { return 0; } }
        public bool DoesAttemptsExists { get { return true; } }
        public CurrencyItem AttemptsPrice { get { return new CurrencyItem(1000, CurrencyType.COINS); } }
        public void OnBuyAttempts()
        {
        }
        #endregion IDataOfGameMode

        protected override void init()
        {
            // Registers this instance as Self and as its own IDataOfGameMode, and turns saving
            // off.
            self = this;
            savable = false;
            id = CoreData.GameModeId.SpecialEvent;
            data = this;
        }

        protected override void levelCompleteFirstTime(Level.Level.LevelName levelName)
        {//there is nothing progress and rewards
        }

        protected void setStatusOfLevel(int levelIndex, ChallengeData.ChallengeStatus status)
        {
            // Writes straight into the static cache, so LevelsStatus must already be loaded. The
            // self-assignment then runs the setter, which saves the whole array.
            levelsStatusCache[levelIndex] = status;
            LevelsStatus = LevelsStatus;
        }

        #region unityFunctions
        public override void OnEnable()
        {
        }
        #endregion unityFunctions

        public override AsyncOperation LoadLevel()
        {
            // The scene name is built from levelId; for example, levelId 5 loads "Day_5"
            // additively.
            return SceneManager.LoadSceneAsync("Day_" + levelId, LoadSceneMode.Additive);
        }

		public override int GetPartLevel(CoreDataShop.PartType partType)
        {
            return 5;
        }

        public override void InitConstructionZone(DataItem.PartSlot[,] constructionZoneGM, Action<DataItem.PartSlot> slotWasUpdated)
        {
            var roverDataModel = GameMode.Instance.RoverDataModel.GetComponent<DataItem.RoverDataModel>();
            var buildAreaUIView = GameMode.Instance.BuildAreaUIView.GetComponent<UI.BuildAreaUIView>();
            // The daily mission for levelId is loaded before the construction zone is built from
            // the rover model and the build-area view.
            CoreDataLoader.LoadDailyMission(levelId);
            initConstructionZoneByRoverZone(roverDataModel, buildAreaUIView, constructionZoneGM, slotWasUpdated);
        }
        public override void ChallengeMissionOnEnable()
        {
            SDK.Analytics.Instance.LogEventStartChallenge(levelId);
            var challengeMission = GameMode.Instance.ChallengeMission;
            challengeMission.LivesBarOfUICarControls.SetDateOfGameMode(this);
            challengeMission.LivesBarOfUIElement.SetDateOfGameMode(this);
            challengeMission.TaskMesh.setText(TextPresets.Get(TextPresets.COMPLETE_A_COURSE));
            challengeMission.RewardMesh.setText(TextPresets.GetFormat("{0} " + levelReward, TextPresets.REWARD));
            GameMode.Instance.SwitchObjectsTo(1);
            // Sizes the lock collider to the visible screen in world units: pixels divided by
            // pixels per meter, times zoom. For example, 1920 px at 100 px/m and zoom 1 gives
            // 19.2.
            GameMode.Instance.ChallengeMission.LockConstructZoneCollider.size = new Vector3(CameraConfig.CameraZoomFactor * CameraConfig.ScreenWidth / CameraConfig.PixelsPerMeter,
                CameraConfig.CameraZoomFactor * CameraConfig.ScreenHeight / CameraConfig.PixelsPerMeter, 1f);
            RC2.RC2Utill.PositionIconAndText(challengeMission.RewardIcon, challengeMission.RewardMesh.MainMesh, RC2.RC2Utill.Anchor.Middle, 0.1f, true, false);
        }
        public override void ChallengeMissionUpdate() { }

        public override void ChallengeMissionOnDisable() { }
        public override void TryRunGame()
        {
            // With no attempts left, a message is shown and the game does not start. Otherwise one
            // attempt is spent, which persists and notifies, before the state becomes startGame.
            if (Attempts == 0)
            {
                NoDailyLivesMessage.instance.ShowMessage();
                return;
            }
            --Attempts;
            CoreData.gameState = CoreData.GameState.startGame;
        }
        public override void TryRestartGame()
        { }


		#region reactionsOnEvents
        public override void Finish()
        {
            // A negative levelId means the helper fields were not set. Completion is then not
            // recorded, but the finish analytics event below is still logged.
            if (levelId < 0)
            {
                Debug.LogWarningFormat("(6a3e15) Error, levelId:" + levelId);
            }
            else
            {
                setStatusOfLevel(levelIndex, ChallengeData.ChallengeStatus.COMPLETED);
            }
            SDK.Analytics.Instance.LogEventFinishChallenge(levelId, CoreData.gameState, CoreData.CurrentLevel.mileage, CoreData.CurrentLevel.totalCoinsCollected, CoreData.CurrentLevel.totalFinishLevelCount);
        }

		public override void OnMileageChanged(ref float oldRecordMileage)
		{ }

        public override string GetLevelNameForShareVideo(int levelId)
        {
            Debug.LogWarning("Xmas " + levelId);
            return "Xmas " + levelId;
        }
		#endregion reactionsOnEvents
		#region splashLevelEnded
        public override LevelEndedConfiguration SplashLevelEnded_Finish()
        {
            var conf = new LevelEndedConfiguration();
            var tokensCurrency = CurrencyManager.GetCurrency(CurrencyType.TOKENS);
            // The reward is credited inside this method, so each call adds levelReward tokens
            // again.
            tokensCurrency.AddMoney(levelReward);
            SDK.Analytics.Instance.LogEventBalanceTokensChange(CurrencyManager.REASON_OF_CHANGE.challenge,
                levelReward, tokensCurrency.Balance);
            conf.headerSprite = SplashLevelEnded.HeaderType.challengeComplete;
            conf.hintText = TextPresets.GetFormat("^CFFE702FF{0} " + levelReward, TextPresets.REWARD);
            conf.enableAdButton = false;
            return conf;
        }

        public override LevelEndedConfiguration SplashLevelEnded_Failure()
        {
            // Reuses the normal mode's failure screen and adds the challenge analytics event.
            var conf = GameModeNormal.Self.SplashLevelEnded_Failure();
            SDK.Analytics.Instance.LogEventFinishChallenge(levelId, CoreData.gameState, CoreData.CurrentLevel.mileage, CoreData.CurrentLevel.totalCoinsCollected, CoreData.CurrentLevel.totalFinishLevelCount);
            return conf;
        }

        public override void SplashLevelEnded_Click()
		{
            // After a finish the player returns to the main menu; any other end state restarts the
            // level.
            if (CoreData.gameState == CoreData.GameState.finish)
            {
                CoreData.gameState = CoreData.GameState.mainMenu;
            }
            else
            {
                CoreData.gameState = CoreData.GameState.restart;
            }
        }
		#endregion splashLevelEnded
    }
}
