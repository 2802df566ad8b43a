/*
 * Runs the seeded tournament level as a variant of the normal game mode, with init swapping in a
 * shared attempts object, fixing the level seed from the current tournament data and loading a
 * dedicated scene. Ending a run submits the distance to the sync service and posts leaderboard and
 * achievement values. It also grants experience for the whole distance on a new seed, or only for
 * the gain over the stored record on a repeated seed. oldRecord is loaded when the challenge panel
 * is shown and reset to int.MaxValue when it is hidden, so on a repeated seed the experience
 * preview is zero outside that window.
 */
using RC.Level;
using RC.SDK;
using RC.UI;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.SceneManagement;

namespace RC
{
    public class GameModeTournament : GameModeNormal
    {
        public const int IS_ENABLE_DEFAULT = 1;

        #region data
        public static bool IsEnable = true;

        /// <summary>
        /// Static, so one attempts object is shared by every instance of the mode.
        /// </summary>
        public static DataOfTournament TourneyData = new DataOfTournament();

        public class DataOfTournament : DefaultDataOfGameMode
        {

            public override int Attempts
            {
                get
                {
                    return attempts;
                }
                set
                {
                    // The equality check runs on the unclamped value, before clamping to
                    // 0..MAX_TOURNAMENT_LIVES. For example, setting -3 when attempts is 0 still
                    // raises LivesWasChanged and saves.
                    if (attempts == value)
                        return;
                    if (value < 0)
                        value = 0;
                    else if (value > CoreDataLoader.MAX_TOURNAMENT_LIVES)
                        value = CoreDataLoader.MAX_TOURNAMENT_LIVES;
                    attempts = value;
                    if (LivesWasChanged != null)
                        LivesWasChanged();
                    CoreDataSaver.SaveTournamentLives();
                }
            }
        }
        #endregion data

        /// <summary>
        /// int.MaxValue keeps mileage &gt; oldRecord false, so no gain is counted until
        /// ChallengeMissionOnEnable loads the real record.
        /// </summary>
        private int oldRecord = int.MaxValue;

        #region StateMachine

        public override bool TutorialEnable
        {
            get { return false; }
        }
        public override bool NeedMinimap
        {
            get { return false; }
        }
        protected override void init()
        {
            // base.init runs first; the lines after it override data and id and fix the level
            // generator's seed to the tournament seed.
            base.init();
            data = TourneyData;
            id = CoreData.GameModeId.Tournament;
            LevelConstructor.seed = CoreDataSocial.Tournament.tournamentData.Seed;
        }

        protected override void levelCompleteFirstTime(Level.Level.LevelName levelName)
        {//there is no progress and reward
        }

        public override AsyncOperation LoadLevel()
        {
            return SceneManager.LoadSceneAsync("Tourney_1", LoadSceneMode.Additive);
        }

        public override void StartGame()
        {
            SDK.Analytics.Instance.LogEventStartTournament(CoreDataSocial.Tournament.tournamentData.Seed);
        }

        public static void TournamenLevelEnd()
        {
            // Distances are truncated, and runs of zero or less are skipped.
            var distance = (int)CoreData.CurrentLevel.mileage;
            if (distance <= 0)
                return;
            // With Game Center initialised and a non-empty user id, results are sent under that
            // player and the method returns. Otherwise they go under "No name" and the device
            // identifier, and only this fallback path logs the finish analytics event.
            if (GameCenterManager.WasInit)
            {
                var user_id = GameCenterManager.Instance.GetUserID();
                if (user_id.Length > 0 && !user_id.Equals(string.Empty))
                {
                    SyncManager.SendTournamentData(GameCenterManager.Instance.GetUserName(),
                        user_id, distance, CoreData.CarConstructor.GetRoveZoneString());
                    return;
                }
            }

            SyncManager.SendTournamentData("No name", SystemInfo.deviceUniqueIdentifier, distance, CoreData.CarConstructor.GetRoveZoneString());
            if (UI.SplashDevMenu.isLogDebugInfo)
                Debug.Log("GameModeTournament.TournamebtLevelEnd : GC not inited, results will send fake username and id");
            SDK.Analytics.Instance.LogEventFinishTournament(CoreDataSocial.Tournament.tournamentData.Seed,
                CoreData.gameState, distance, CoreData.CurrentLevel.totalCoinsCollected);
        }

        #endregion StateMachine

        #region onShowEvents
        public override void ChallengeMissionOnEnable()
        {
            GameMode.Instance.SwitchObjectsTo(2);
            oldRecord = CoreDataSocial.Tournament.OldRecord;
        }
        public override void ChallengeMissionOnDisable()
        {
            oldRecord = int.MaxValue;
        }
        #endregion onShowEvents

        #region splashLevelEnded
        public override LevelEndedConfiguration SplashLevelEnded_Finish()
        {
            var conf = base.SplashLevelEnded_Finish();
            conf.enableAdButton = false;
            return conf;
        }

        public override LevelEndedConfiguration SplashLevelEnded_Failure()
        {
            // Posts the last recorded time point to this level's leaderboard, when there is one.
            if (CoreData.CurrentLevel.RecordTimePoint.Count > 0)
            {
                var dataTimePoint = CoreData.CurrentLevel.RecordTimePoint[CoreData.CurrentLevel.RecordTimePoint.Count - 1];
                GameCenterSDK.SetBoardValue(dataTimePoint, (Level.Level.LevelName)CoreData.CurrentLevel.levelID);
            }
            // More than 1000 of mileage reports the Hercules achievement at 100 percent.
            if (CoreData.CurrentLevel.mileage > 1000)
            {
                GameCenterSDK.SetAchievements((float)100, CoreDataSocial.Achievements.Hercules);
            }
            var conf = base.SplashLevelEnded_Failure();
            conf.enableAdButton = false;
            // The tournament result is submitted after the base failure configuration is built.
            TournamenLevelEnd();
            return conf;
        }

        public override bool SplashLevelEnd_WatchReplayBtn
        {
            get { return false; }
        }

        public override void SplashPause_SpecialCloseReaction()
        {
            // Keeps the longest flight time as the record.
            if (CoreData.CurrentLevel.flightTime > CoreData.CurrentLevel.recordFlightTime)
            {
                CoreData.CurrentLevel.recordFlightTime = CoreData.CurrentLevel.flightTime;
            }
        }

        /// <summary>
        /// Preview of AddExperienceByLevel that changes nothing. On the seed already played, only
        /// the gain over oldRecord counts: record 500 and mileage 800 give getExpByMeters(300), and
        /// no gain gives 0. On a new seed the whole mileage counts.
        /// </summary>
        public override int GetExperienceValueByLevel()
        {
            var experience = 0;
            var name = (Level.Level.LevelName)CoreData.CurrentLevel.levelID;
            if (CoreDataShop.AllLevelsInfo.ContainsKey(name))
            {
                var mileage = (int)CoreData.CurrentLevel.mileage;
                if (CoreDataSocial.Tournament.tournamentData.Seed == CoreDataSocial.Tournament.OldSeed)
                {
                    if (mileage > oldRecord)
                    {
                        float diff = System.Math.Abs(mileage - oldRecord);
                        experience = CoreDataShop.AllLevelsInfo[name].getExpByMeters(diff);
                    }
                }
                else
                {
                    experience = CoreDataShop.AllLevelsInfo[name].getExpByMeters(mileage);
                }
            }
            return experience;
        }
        /// <summary>
        /// Grants experience, then stores the new record, and on a new seed also stores the seed.
        /// The next run of the same tournament therefore only earns experience for beating this
        /// mileage.
        /// </summary>
        public override void AddExperienceByLevel()
        {
            var name = (Level.Level.LevelName)CoreData.CurrentLevel.levelID;
            if (CoreDataShop.AllLevelsInfo.ContainsKey(name))
            {
                var mileage = (int)CoreData.CurrentLevel.mileage;
                if (CoreDataSocial.Tournament.tournamentData.Seed == CoreDataSocial.Tournament.OldSeed)
                {
                    if (mileage > CoreDataSocial.Tournament.OldRecord)
                    {
                        float diff = System.Math.Abs(mileage - CoreDataSocial.Tournament.OldRecord);
                        var experience = CoreDataShop.AllLevelsInfo[name].getExpByMeters(diff);
                        ExperienceManager.AddExperience(new ExperienceItem(experience), ExperienceManager.REASON_OF_CHANGE.tournament.ToString());
                        CoreDataSocial.Tournament.OldRecord = mileage;
                    }
                }
                else
                {
                    var experience = CoreDataShop.AllLevelsInfo[name].getExpByMeters(mileage);
                    ExperienceManager.AddExperience(new ExperienceItem(experience), ExperienceManager.REASON_OF_CHANGE.tournament.ToString());
                    CoreDataSocial.Tournament.OldSeed = CoreDataSocial.Tournament.tournamentData.Seed;
                    CoreDataSocial.Tournament.OldRecord = mileage;
                }
            }
        }
        public override void OnFinishFlag()
        {
            CoreDataSaver.SaveCurrentLevel();
        }

        public override void SplashLevelEnded_Click()
        {
            // A finish returns to the main menu; any other end state restarts the level.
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
