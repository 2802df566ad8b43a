/*
 * Runs the daily challenge mode on top of the challenge base class, reusing the Moon mode's
 * challenge data. A run may start only while attempts remain. Finishing spends one attempt and
 * bumps a persisted finish counter that can unlock an achievement. The level-end screen then
 * grants crystals and spins, offers an ad for extra crystals and restarts a server-time timer. The
 * finish counter and the timer are static, so every instance shares them, and both are loaded or
 * created lazily on first access.
 */
using static RC.GlobalTimeCounter;
using static RC.ChallengeData;
using RC.Currency;
using RC.SDK;
using RC.SDK.AdNetwork;
using UnityEngine;
using static RC.CoreData;
using RC.UI;

namespace RC
{
    public class GameModeDailyChallenges : GameModeChallenges
    {
        /// <summary>
        /// Backed by a static cache where -1 means not yet loaded; the first get reads the
        /// PlayerPrefs key, defaulting to 0 when it is absent, and later gets skip storage.
        /// </summary>
        public int countOfFinish
        {
            get
            {
                if(countOfFinishCache < 0)
                {
                    if(SplashDevMenu.isLogDebugInfo)
                        Debug.Log("GameModeDailyChallenges.countOfFinish (459433-0) : get countOfFinishCache. Load value");
                    countOfFinishCache = PlayerPrefs.GetInt("CountOfFinishOfDaily", 0);
                }
                if (SplashDevMenu.isLogDebugInfo)
                    Debug.Log("GameModeDailyChallenges.countOfFinish (459433-1) : get countOfFinishCache:" + countOfFinishCache);
                return countOfFinishCache;
            }
            set
            {
                if(SplashDevMenu.isLogDebugInfo)
                    Debug.Log("GameModeDailyChallenges.countOfFinish (459433-2) : set countOfFinishCache:" + value);
                // Each set updates the cache and writes PlayerPrefs at once, so Finish's increment
                // (for example 4 to 5) is persisted immediately; from 28 upward every set reports
                // the ShortMonth achievement again with 100.
                countOfFinishCache = value;
                PlayerPrefs.SetInt("CountOfFinishOfDaily", value);
                if(countOfFinishCache >= 28)
                    GameCenterSDK.SetAchievements(100, CoreDataSocial.Achievements.ShortMonth);
            }
        }
        private static int countOfFinishCache = -1;

        protected override void init()
        {
            id = GameModeId.Dailychallenge;
            savable = false;
            // Both fields point to the same ChallengeData object taken from the Moon mode, so this
            // mode reads and writes that shared object.
            challengeData = GameModes.Moon.ChallengeData;
            data = challengeData;
        }

        private static GlobalTimeCounter.Timer timer;

        /// <summary>
        /// Created on first access through GlobalTimeCounter, and its type and target are set only
        /// then; that is why SplashLevelEnded_Finish sets the target again before each Run.
        /// </summary>
        public static GlobalTimeCounter.Timer Timer
        {
            get
            {
                if(timer == null)
                {
                    timer = GlobalTimeCounter.GetOrCreateTimer("DailyChallengeTimer");
                    timer.type = TimerType.ServerTime;
                    timer.target = TimerPresets.RestartNewDailyTime;
                }
                return timer;
            }
        }

        public override void ChallengeMissionOnEnable()
        {
            base.ChallengeMissionOnEnable();

            GameModeManager.ChallengeMissionStruct challengeMission = GameMode.Instance.ChallengeMission;


            // The REWARD preset fills the {0} slot, while the crystal and spin counts are
            // concatenated into the format string itself.
            string rewardCrystals = TextPresets.GetFormat("^CFFE702FF{0} " + ChallengeData.REWARD_DAILY_CHALLENGE_CRYSTALS +
                "^CFFFFFFFF" + TextPresets.CRYSTALS + "  " + "^CFFE702FF" + ChallengeData.REWARD_DAILY_CHALLENGE_SPIN +
                "^CFFFFFFFF" + TextPresets.SPIN, TextPresets.REWARD);

            challengeMission.RewardMesh.gameObject.SetActive(true);

            // The day text is blanked because this mode shows only the reward line.
            challengeMission.DayMesh.setText(string.Empty);
            challengeMission.RewardMesh.setText(rewardCrystals);
        }


        public override void TryRunGame()
        {
            // Only an attempt count of exactly zero blocks the start and shows the no-lives
            // message; any other value moves the game state to startGame.
            if(Data.Attempts == 0)
            {
                UI.NoDailyLivesMessage.instance.ShowMessage();
                return;
            }

            CoreData.gameState = GameState.startGame;
        }

        public override void StartGame() { }

        public override void Finish()
        {
            // Order matters here: the attempt is spent and the counter setter persists the new
            // total before the base daily-finish logic runs.
            Data.Attempts--;
            countOfFinish++;
            DailyFinish();
        }

        public override LevelEndedConfiguration SplashLevelEnded_Finish()
        {
            LevelEndedConfiguration ret = new LevelEndedConfiguration();
            ret.headerSprite = SplashLevelEnded.HeaderType.challengeComplete;

            ret.hintText = TextPresets.GetFormat("^CFFE702FF{0} " + ChallengeData.REWARD_DAILY_CHALLENGE_CRYSTALS + "^CFFFFFFFF" + TextPresets.CRYSTALS + " " + "^CFFE702FF" +
                        ChallengeData.REWARD_DAILY_CHALLENGE_SPIN + "^CFFFFFFFF" + TextPresets.SPIN, TextPresets.BONUS);

            // The balance argument is read before addCrystals runs, and the reward itself is
            // granted here, while the end screen's configuration is being built.
            SDK.Analytics.Instance.LogEventBalanceChange(CurrencyManager.REASON_OF_CHANGE.challenge_complete_crystals, ChallengeData.REWARD_DAILY_CHALLENGE_CRYSTALS,
                CurrencyManager.GetCurrency(CurrencyType.CRYSTALS).BalanceItem);

            CurrentLevel.addCrystals(ChallengeData.REWARD_DAILY_CHALLENGE_CRYSTALS);
            CoreData.SpinsAvailable += ChallengeData.REWARD_DAILY_CHALLENGE_SPIN;

            ret.coins = CurrentLevel.Coin;
            // Non-zero only while gameState is finish, and it matches what AddExperienceByLevel
            // grants.
            ret.xp = GetExperienceValueByLevel();
            ret.distance = (int)CurrentLevel.mileage;

            ret.AdForCrystal(ChallengeData.REWARD_AD_DAILY_CHALLENGE_CRYSTALS, MobMediationManager.ADZones.winCrystals);

            // The target is reset so the countdown runs toward the next daily restart time.
            GameModeDailyChallenges.Timer.target = TimerPresets.RestartNewDailyTime;
            GameModeDailyChallenges.Timer.Run();

            // Advances the daily challenge index and deletes the stored random index key.
            MoveIndexDailyChallange();
            PlayerPrefs.DeleteKey("DailyChallengeRandomIndex");

            return ret;
        }

        public override int GetExperienceValueByLevel()
        {
            if (CoreData.gameState != CoreData.GameState.finish)
            {
                return 0;
            }
            // For example, a coefficient of 2.5 at level 7 gives 17.5, which the cast truncates to
            // 17.
            float value = ChallengeData.DC_XP_COEF * ExperienceManager.Level;
            return (int)value;
        }

        public override void AddExperienceByLevel()
        {
            if (CoreData.gameState != CoreData.GameState.finish)
            {
                return;
            }
        float value = ChallengeData.DC_XP_COEF * ExperienceManager.Level;
            // Uses the same truncated formula as GetExperienceValueByLevel and logs the grant with
            // the daily_challenge reason.
            ExperienceManager.AddExperience(new ExperienceItem((int)value), ExperienceManager.REASON_OF_CHANGE.daily_challenge.ToString());
        }
    }
}
