/*
 * Tracks a challenge mode's per-level lock state, its tiers of ten levels and its refilling
 * attempts, and saves them to PlayerPrefs and the core data savers. Level statuses live in one
 * cached array. Writing it through LevelsStatus, or through the set, lock and unlock methods,
 * reruns UpdateCountOfCompletedLevels, which rebuilds the per-tier caches, raises the tier actions
 * and saves. Attempts refill through a global timer: updateTimer starts it below MaxAttempts and
 * stops it at the cap, and onTimeHasCome adds the attempts earned. Static members choose the daily
 * challenge id from a stored queue, then from a persisted random pick.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using static RC.GameMode;
using CodeStage.AntiCheat.ObscuredTypes;
using RC.Currency;
using RC.SDK;

namespace RC
{
	public class ChallengeData : IDataOfGameMode
	{
		/// <summary>
		/// The crystal price of attempts is LIFE_PRICE times LIFE_BUY_COUNT, plus LIFE_PRICEADD for
		/// each purchase already made today; see DailyLivePrice.
		/// </summary>
		public static int LIFE_BUY_COUNT = 3;
		public static int LIFE_PRICE = 1;
		public static int LIFE_PRICEADD = 1;

		public static int REWARD_TIER_COEFFICIENT = 100;



		public static int REWARD_DAILY_CHALLENGE_COINS = 1000;
		public static int REWARD_AD_DAILY_CHALLENGE_CRYSTALS = 3;
		public static int REWARD_DAILY_CHALLENGE_CRYSTALS = 2;
		public static int REWARD_DAILY_CHALLENGE_SPIN = 1;

		public static float CHALLANGE_XP_COEF = 10f;
		public static float DC_XP_COEF = 100f;

		/// <summary>
		/// Shared by all instances and changed only through TodayLiveBoughtCount, which saves each
		/// new value.
		/// </summary>
		static int todayLiveBoughtCount = 0;

		public enum ChallengeStatus { LOCKED = 0, UNLOCKED = 1, COMPLETED = 2 }
		/// <summary>
		/// Tries per level, indexed like LevelsStatus; FailsOnDaily and HardestDailyIndex both read
		/// it, so it must be assigned before either runs.
		/// </summary>
		public static int[] TotalCountOfTry;

		public Dictionary<int,int> Rewards = new Dictionary<int,int>();
		string playerPrefsKey;
		string nameOfChallenge;
		int completedCountCache;
		/// <summary>
		/// One array shared by every status method; the set, lock and unlock methods edit it in
		/// place before recounting.
		/// </summary>
		ChallengeStatus[] levelsStatusCache;

		public ChallengeData( string nameOfChallenge )
		{
			this.nameOfChallenge = nameOfChallenge;

			// The static alarm events keep this instance reachable while they hold these handlers;
			// both handlers add attempts.
			AlarmListner.OnAlarmAction += onAlarmAction;
			AlarmListner.CheckAlarms += checkAlarms;
		}

		public int CompletedCount
		{
			get
			{
				return completedCountCache;
			}
		}

		public ChallengeStatus[] LevelsStatus
		{
			get
			{
				if (levelsStatusCache == null || levelsStatusCache.Length < GameModeChallenges.CountOfLevels)
				{
					CoreDataLoader.ApplyMoonLevels(levelsStatusCache);
				}
				return levelsStatusCache;
			}
			// Assigning recounts completions, rebuilds the tier caches and saves, so in-place
			// edits to the array need a reassignment or a recount to take effect.
			set
			{
				levelsStatusCache = value;
				UpdateCountOfCompletedLevels();
			}
		}

		public bool DoesAttemptsExists
		{
			get
			{
				return true;
			}
		}

		public float NextAttemptsIn
		{
			get
			{
				// When no refill is running, updateTimer may start one, so the remaining time is
				// read again afterwards.
				float remaining = timer.Remaining;

				if ( !timer.IsActive )
				{
					updateTimer();
					remaining = timer.Remaining;
				}

				return remaining;
			}
		}

		public System.Action LivesWasChanged { get; set; }

		public int AttemptsBigIcon
		{
			get { return 91; }
		}

		public int AttemptsSmallIcon
		{
			get { return 3; }
		}

		/// <summary>
		/// Sentinel meaning the cap has not been loaded; the first read replaces it with the stored
		/// value or 3.
		/// </summary>
		protected const int ERROR = -947975;
		protected int maxAttempts = ERROR;
		public int MaxAttempts
		{

			get
			{
				if ( maxAttempts == ERROR )
					maxAttempts = PlayerPrefs.GetInt( nameOfChallenge + "MaxAttempts", 3 );

				return maxAttempts;
			}
			set
			{
				var oldMaxAttempts = maxAttempts;

				maxAttempts = value;
				PlayerPrefs.SetInt( nameOfChallenge + "MaxAttempts", maxAttempts );

				// Attempts that were full at the old cap follow the new one, so raising the cap
				// from 3 to 5 with 3 attempts gives 5; otherwise only the refill timer is started
				// or kept as needed.
				if ( Attempts == oldMaxAttempts )
					Attempts = value;
				else
				if ( Attempts < MaxAttempts )
					updateTimer();

			}
		}

		protected int attempts;
		public int Attempts
		{
			get
			{
				return attempts;
			}
			set
			{
				// Negative values clamp to zero; an unchanged value returns before any save, timer
				// change or LivesWasChanged call.
				value = Mathf.Max( value, 0 );

				if ( attempts == value )
				{
					if ( RC.UI.SplashDevMenu.isLogDebugInfo )
						Debug.Log( "(12fadd-1) Attempts:" + value + ", not changed" );
					return;
				}

				if ( RC.UI.SplashDevMenu.isLogDebugInfo )
					Debug.Log( "(12fadd-2) Attempts:" + value );

				attempts = value;
				// The timer is updated before saving, so reaching MaxAttempts stops the refill and
				// dropping below it starts one.
				updateTimer();

				PlayerPrefs.SetInt( nameOfChallenge + "Attempts", attempts );
				PlayerPrefs.Save();

				if ( LivesWasChanged != null ) LivesWasChanged();
			}
		}


		public const int COLUMS_IN_TIER = 5;
		public const int LINES_IN_TIER = 2;
		/// <summary>
		/// Tier numbers passed to the public tier methods are 1-based, so tier 1 covers level
		/// indices 0 to 9.
		/// </summary>
		public const int LEVELS_IN_TIER = COLUMS_IN_TIER * LINES_IN_TIER;
		ChallengeStatus[] tiersCache;
		int[] countsOfCompletedLevelsInTier;

		List<int> rewardOfTiers = new List<int>();

		/// <summary>
		/// Both actions receive a 1-based tier number and start as empty lambdas, so they can be
		/// invoked without null checks.
		/// </summary>
		public System.Action<int, ChallengeStatus> ChallengeTierStatusChangedAction = ( tierNumber, tierStatus ) =>
		{
		};
		public System.Action<int, int> CountOfCompletedLevelChangedAction = ( tierNumber, count ) =>
		{
		};

		public RC.Currency.CurrencyItem AttemptsPrice
		{
			get
			{
				return new RC.Currency.CurrencyItem( DailyLivePrice, RC.Currency.CurrencyType.CRYSTALS );
			}
		}

		public void OnBuyAttempts()
		{
			++TodayLiveBoughtCount;
		}

		public static int TodayLiveBoughtCount
		{
			get
			{
				return todayLiveBoughtCount;
			}
			set
			{
				if ( todayLiveBoughtCount == value )
					return;

				todayLiveBoughtCount = value;
				CoreDataSaver.SaveMoonTodayLiveBoughtCount();
			}
		}


		/// <summary>
		/// Example: with the defaults and two purchases today, the price is 1*3 + 1*2 = 5 crystals.
		/// </summary>
		public static int DailyLivePrice
		{
			get
			{
				return LIFE_PRICE * LIFE_BUY_COUNT + LIFE_PRICEADD * TodayLiveBoughtCount;
			}
		}

		public int FailsOnDaily
		{
			get
			{
				int count = 0;

				// A completed level adds its tries minus the winning one, and any other level adds
				// all of its tries; levels beyond the Moon mode's LevelsStatus are skipped.
				// Example: 3 tries on a completed level add 2.
				for ( int i = 0; i < TotalCountOfTry.Length; i++ )
					if ( CoreData.GameModes.Moon.ChallengeData.LevelsStatus.Length > i )
					{
						var status = CoreData.GameModes.Moon.ChallengeData.LevelsStatus[ i ];

						var one = status == ChallengeStatus.COMPLETED ? Mathf.Max( 0, TotalCountOfTry[ i ] - 1 ) : Mathf.Max( 0, TotalCountOfTry[ i ] );
						count += one;
					}
				return count;
			}
		}
		public static int HardestDailyIndex
		{
			get
			{
				// Gives the 1-based position of the first level with the most tries: tries [2, 5,
				// 5] have their max at index 1, which gives 2. Max throws on an empty array.
				var max = TotalCountOfTry.Max();
				var idx = TotalCountOfTry.ToList().IndexOf( max ) + 1;

				return idx;
			}
		}
		/// <summary>
		/// Daily ids used in order before any random pick; copied to PlayerPrefs on first use and
		/// consumed from there.
		/// </summary>
		private static readonly List<int> PRELOAD_DAILY_CHALLANGE = new List<int>() { 5, 41, 57, 11, 60, 43, 21, 50, 53, 38 };

		public static int GetNextRandomDailyChallenge
		{
			get
			{
				// An inactive alarm starts a new daily period: the queue moves past the current
				// id, the stored random pick is dropped, and the alarm is armed again with the
				// daily restart time.
				if ( !GlobalTimeCounter.AlarmIsActive( "DailyChallengeChangeIntexTimer" ) )
				{
					if ( PlayerPrefs.HasKey( "DailyChallengePreloadIndex" ) )
					{
						MoveIndexDailyChallange();
					}
					if ( PlayerPrefs.HasKey( "DailyChallengeRandomIndex" ) )
					{
						PlayerPrefs.DeleteKey( "DailyChallengeRandomIndex" );
					}
					GlobalTimeCounter.AddNewAlarm( "DailyChallengeChangeIntexTimer", TimerPresets.RestartNewDailyTime, true );
				}

				var preloadDailyChallange = PRELOAD_DAILY_CHALLANGE;

				if ( PlayerPrefs.HasKey( "DailyChallengePreloadIndex" ) )
				{
					preloadDailyChallange = PlayerPrefsX.GetIntArray( "DailyChallengePreloadIndex" ).ToList();
				}
				else
				{
					PlayerPrefsX.SetIntArray( "DailyChallengePreloadIndex", preloadDailyChallange.ToArray() );
				}

				if ( preloadDailyChallange.Count > 0 )
				{
					var daily = preloadDailyChallange[ 0 ];
					// -1 marks a used-up queue, so the code falls through to a random id.
					if ( daily != -1 )
					{
						if ( RC.UI.SplashDevMenu.isLogDebugInfo )
							Debug.Log( "(12fadd-3) ChallengeData.GetNextRandomDailyChallenge from : preloadDailyChallange" + daily );
						return daily;
					}
				}

				// The integer Random.Range excludes its upper bound, so 60 levels give an id from
				// 11 to 58. The pick is stored and reused until the next daily reset deletes it.
				var dailyId = Random.Range( 11, CoreData.GameModes.Moon.ChallengeData.LevelsStatus.Length - 1 );
				if ( PlayerPrefs.HasKey( "DailyChallengeRandomIndex" ) )
				{
					dailyId = PlayerPrefs.GetInt( "DailyChallengeRandomIndex", dailyId );
				}
				else
				{
					PlayerPrefs.SetInt( "DailyChallengeRandomIndex", dailyId );
				}

				if ( RC.UI.SplashDevMenu.isLogDebugInfo )
					Debug.Log( "(12fadd-4) ChallengeData.GetNextRandomDailyChallenge from : randomDailyId" + dailyId );
				return dailyId;
			}
		}

		public ChallengeStatus GetTierStatus( int tierNumber )
		{
			// The tier caches are built lazily, and only when level statuses are loaded; otherwise
			// an error is logged before indexing.
			int tierIndex = tierNumber - 1;

			if ( tiersCache == null )
			{
				if ( levelsStatusCache == null )
				{
					Debug.LogErrorFormat( "(12fadd-5) Tire {0}. Try get status tier. LevelsStatus == null, tiersCache == null", tierNumber );
				}
				else
				{
					Debug.LogFormat( "(12fadd-6) Tire {0}. Try get status tier. LevelsStatus != null, tiersCache == null", tierNumber );
					UpdateCountOfCompletedLevels();
				}
			}

			return tiersCache[ tierIndex ];
		}

		public int GetCountOfCompletedLevelInTier( int tierNumber )
		{
			int tierIndex = tierNumber - 1;

			if ( countsOfCompletedLevelsInTier == null )
			{
				if ( levelsStatusCache == null )
				{
					Debug.LogErrorFormat( "(12fadd-7) Tire {0}. Try get count of completed levels in tier. LevelsStatus == null, countsOfCompletedLevelsInTier == null", tierNumber );
				}
				else
				{
					Debug.LogFormat( "(12fadd-8) Tire {0}. Try get count of completed levels in tier. LevelsStatus != null, countsOfCompletedLevelsInTier == null", tierNumber );
					UpdateCountOfCompletedLevels();
				}
			}

			return countsOfCompletedLevelsInTier[ tierIndex ];
		}

		public void SetRewardOfTier( int tierNumber, int price )
		{
			int tierIndex = tierNumber - 1;
			checkPriceOfTiersCount( tierIndex );

			rewardOfTiers[ tierIndex ] = price;
		}

		public int GetRewardOfTier( int tierNumber )
		{
			int tierIndex = tierNumber - 1;
			checkPriceOfTiersCount( tierIndex );

			return rewardOfTiers[ tierIndex ];
		}

		/// <summary>
		/// Takes a 0-based index and appends defaults until it exists. Example: on an empty list,
		/// index 2 adds 100, 200 and 300.
		/// </summary>
		void checkPriceOfTiersCount( int tierNumber )
		{
			while ( rewardOfTiers.Count <= tierNumber )
				rewardOfTiers.Add( GetDefaultRewadOfTier( rewardOfTiers.Count + 1 ) );
		}

		public static int GetDefaultRewadOfTier( int tierNumber )
		{
			return tierNumber * REWARD_TIER_COEFFICIENT;
		}

		/// <summary>
		/// The status starts COMPLETED, and any UNLOCKED level makes it UNLOCKED. A LOCKED level
		/// sets LOCKED only while no UNLOCKED or COMPLETED level came before it. After such a
		/// level, a LOCKED level unlocks the tier's uncompleted levels. Example: [COMPLETED,
		/// LOCKED] ends UNLOCKED, and [LOCKED, COMPLETED] stays LOCKED.
		/// </summary>
		void updateTierStatus( int tierIndex, int beginIndex, int endIndex )
		{
			var levelsStatus = LevelsStatus;
			var status = ChallengeStatus.COMPLETED;
			var count = 0;

			var statusInCache = tiersCache[ tierIndex ];
			var countInCache = countsOfCompletedLevelsInTier[ tierIndex ];

			bool multiStatus = true;

			for ( int i = beginIndex; i < endIndex; i++ )
			{
				var levelStatus = levelsStatus[ i ];

				if ( levelStatus == ChallengeStatus.COMPLETED )
					++count;

				if ( levelStatus == ChallengeStatus.UNLOCKED )
				{
					status = ChallengeStatus.UNLOCKED;
					multiStatus = false;
				}
				else
					if ( levelStatus == ChallengeStatus.LOCKED )
					{
						if ( multiStatus )
							status = ChallengeStatus.LOCKED;
						else
						{
							// Passing false keeps the unlock from re-entering the recount
							// mid-loop; later levels in this loop see the updated array.
							status = UnlockLevels( beginIndex, endIndex - beginIndex, false );
						}
					}
					else
						multiStatus = false;
			}

			tiersCache[ tierIndex ] = status;
			countsOfCompletedLevelsInTier[ tierIndex ] = count;

			// UpdateCountOfCompletedLevels resets both caches to LOCKED and 0 just before this, so
			// the actions fire for each tier that ends not LOCKED or has completions.
			if ( status != statusInCache )
				ChallengeTierStatusChangedAction( tierIndex + 1, status );

			if ( count != countInCache )
				CountOfCompletedLevelChangedAction( tierIndex + 1, count );
		}

		/// <summary>
		/// levelIndex must lie within the status array; the recount and the save follow each
		/// change.
		/// </summary>
		public void SetStatusOfLevel( int levelIndex, ChallengeStatus status )
		{
			levelsStatusCache[ levelIndex ] = status;
			UpdateCountOfCompletedLevels();
			SaveChallengLevels();
		}

		public ChallengeStatus UnlockLevels( int startLevelIndex, int numberOfLevels, bool callSetter = true )
		{
			var status = ChallengeStatus.COMPLETED;

			// The range is clamped to the array end, and COMPLETED levels are skipped. The result
			// is UNLOCKED if any level was set, otherwise COMPLETED.
			for ( int i = startLevelIndex, end = Mathf.Min( startLevelIndex + numberOfLevels, levelsStatusCache.Length ); i < end; i++ )
			{
				if ( levelsStatusCache[ i ] == ChallengeStatus.COMPLETED ) continue;

				levelsStatusCache[ i ] = ChallengeStatus.UNLOCKED;
				status = ChallengeStatus.UNLOCKED;
			}

			if ( callSetter )
				LevelsStatus = levelsStatusCache;

			return status;
		}

		public void LockLevels( int startLevelIndex, int numberOfLevels )
		{
			// This range is not clamped, so it must lie within the status array.
			for ( int i = startLevelIndex; i < startLevelIndex + numberOfLevels; i++ )
				levelsStatusCache[ i ] = ChallengeStatus.LOCKED;

			LevelsStatus = levelsStatusCache;
		}

		public void UpdateCountOfCompletedLevels()
		{

			completedCountCache = 0;
			// Example: 23 levels give ceil(2.3) = 3 tiers, and the last one covers indices 20 to
			// 22.
			var countTiers = ( int ) Mathf.Ceil( LevelsStatus.Length / ( float ) LEVELS_IN_TIER );
			Debug.Log( "(12fadd-9) Count of tiers : " + countTiers );
			tiersCache = new ChallengeStatus[ countTiers ];

			countsOfCompletedLevelsInTier = new int[ countTiers ];

			for ( int i = 0; i < countTiers; i++ )
			{
				tiersCache[ i ] = ChallengeStatus.LOCKED;
				countsOfCompletedLevelsInTier[ i ] = 0;
			}

			for ( int i = 0; i < tiersCache.Length; i++ )
			{
				int beginIndex = i * LEVELS_IN_TIER;
				int endIndex = Mathf.Min( beginIndex + LEVELS_IN_TIER, LevelsStatus.Length );

				for ( int j = beginIndex; j < endIndex; j++ )
				{
					var status = LevelsStatus[ j ];

					if ( status == ChallengeStatus.COMPLETED )
						++completedCountCache;
				}

				updateTierStatus( i, beginIndex, endIndex );
			}

			SaveChallengLevels();
		}

		public void SaveChallengLevels()
		{
			CoreDataSaver.SaveChallengLevels( nameOfChallenge + "ChallengeLevelsStatus", levelsStatusCache );

			string dataString = string.Empty;

			// Each status becomes one digit, so [COMPLETED, UNLOCKED, LOCKED] gives "210" for the
			// check data.
			foreach ( ChallengeStatus dataChange in levelsStatusCache )
				dataString += ( int ) dataChange;

			CoreDataProtection.WriteCheckData( "MoonChallengeLevelsStatus", dataString );
		}


		/// <summary>
		/// Drops the queue head and saves the rest; when the last id goes, a single -1 is stored,
		/// and after that this method changes nothing.
		/// </summary>
		static public void MoveIndexDailyChallange()
		{
			var preloadDailyChallange = PRELOAD_DAILY_CHALLANGE;

			if ( PlayerPrefs.HasKey( "DailyChallengePreloadIndex" ) )
			{
				preloadDailyChallange = PlayerPrefsX.GetIntArray( "DailyChallengePreloadIndex" ).ToList();
			}
			else
			{
				PlayerPrefsX.SetIntArray( "DailyChallengePreloadIndex", preloadDailyChallange.ToArray() );
			}
			if ( preloadDailyChallange.Count > 0 )
			{
				var daily = preloadDailyChallange[ 0 ];
				if ( daily != -1 )
				{
					preloadDailyChallange.RemoveRange( 0, 1 );
					if ( preloadDailyChallange.Count == 0 )
					{
						preloadDailyChallange.Add( -1 );
					}
					PlayerPrefsX.SetIntArray( "DailyChallengePreloadIndex", preloadDailyChallange.ToArray() );
				}
			}
		}

		#region GLOBAL_TIMER



		public void UpdateNotifiaction()
		{
			if ( RC.UI.SplashDevMenu.isLogDebugInfo )
				Debug.Log( "(12fadd-12) updateNotifiaction" );
			// Any pending notification under this id is cancelled first; a new one is scheduled
			// only if a numbered attempts alarm is active.
			NotificationManager.CancelNotificationBuId( nameOfChallenge + "Attempts" );

			var minTime = 0f;
			var anyAlarmsWasActive = false;

			for ( int i = 1; i <= MaxAttempts; i++ )
			{
				var alarmId = nameOfChallenge + "Attempts" + i;
				if ( GlobalTimeCounter.AlarmIsActive( alarmId ) )
				{
					anyAlarmsWasActive = true;
					float alarmTime = GlobalTimeCounter.GetLeftTime( alarmId );
					// Keeps the largest remaining time among active alarms, so the notification
					// fires as the last one expires.
					minTime = alarmTime < minTime ? minTime : alarmTime;
				}
			}
			if ( anyAlarmsWasActive )
			{
				if ( RC.UI.SplashDevMenu.isLogDebugInfo )
					Debug.Log( "(12fadd-13) anyAlarmsWasActive " + nameOfChallenge + "Attempts time: " + minTime );
				NotificationManager.SetOnesNotification( nameOfChallenge + "Attempts", TextPresets.Get( TextPresets.All_daily_challenge_attempts_restored_Good_luck ), minTime );
			}
		}





		/// <summary>
		/// A running timer is left alone below the cap; a stopped one restarts from 0 for a fresh
		/// period.
		/// </summary>
		void updateTimer()
		{
			if ( timer.IsActive )
			{
				if ( Attempts >= MaxAttempts )
					timer.Disable();
			}
			else
			if ( Attempts < MaxAttempts )
				timer.Run( 0f );
		}

		/// <summary>
		/// Overtime counts as extra periods. Example: a target of 100 and overtime of 250 give 3
		/// attempts with 50 left over. The timer reruns from 50 only when more than 3 attempts are
		/// missing; otherwise the gain is capped at the missing count.
		/// </summary>
		void onTimeHasCome( GlobalTimeCounter.Timer timer )
		{
			var aoveretime = timer.Overtime;
			var reminder = aoveretime % timer.target;
			var addAttempts = 1 + ( int ) ( aoveretime / timer.target );

			var awailableAttempts = MaxAttempts - Attempts;
			if ( awailableAttempts > addAttempts )
				timer.Run( reminder );

			Attempts += Mathf.Min( addAttempts, awailableAttempts );
		}

		GlobalTimeCounter.Timer timerCache;
		GlobalTimeCounter.Timer timer
		{
			get
			{
				if ( timerCache == null )
				{
					timerCache = GlobalTimeCounter.GetOrCreateTimer( nameOfChallenge + "Attempts" );
					// Set through the getter after timerCache is assigned, so it reaches the same
					// timer.
					timer.target = TimerPresets.Life_spawntime;
					timerCache.type = GlobalTimeCounter.TimerType.ServerTime;
					timerCache.OnTimeHasComeAction = onTimeHasCome;
				}

				return timerCache;
			}
		}

		void onAlarmAction( string alarmID )
		{
			string alarmName = nameOfChallenge + "Attempts";

			// Contains also matches numbered ids such as the name plus "Attempts2", so each such
			// alarm adds one attempt.
			if ( alarmID.Contains( alarmName ) )
			{
				Attempts += 1;
				updateTimer();
			}
		}
		void checkAlarms()
		{
			for ( int i = 1; i <= MaxAttempts; i++ )
			{
				var alarmId = nameOfChallenge + "Attempts" + i;
				// An inactive alarm that still has its PlayerPrefs key counts as elapsed and adds
				// one attempt; the key is not removed here.
				if ( !GlobalTimeCounter.AlarmIsActive( alarmId ) && PlayerPrefs.HasKey( alarmId ) )
				{
					Attempts += 1;
				}
			}

			updateTimer();
		}

		#endregion
	}
}
