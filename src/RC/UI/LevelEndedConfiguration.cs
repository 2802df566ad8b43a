/*
 * Prepares the data that SplashLevelEnded shows when a level ends, and decides which
 * rewarded-video offer, if any, the end screen carries. The public fields hold the header, hint,
 * time or distance result and reward amounts. The Ad* methods check whether a video is available
 * for a zone. When one is, they fill adZone, enableAdButton, adButtonText and
 * onAdRewardedVideoResultSuccess together. The stored callback runs after the video is watched: it
 * grants crystals, coins or a refuel, logs the finished ad, sets CurrentLevel.alreadyActiveVideo
 * and clears GameController.needActiveSplashEnd.
 */
namespace RC.UI
{
	using DG.Tweening;
	using Level;
	using RC.Currency;
	using RC.SDK;
	using RC.SDK.AdNetwork;
	using System;
	using UnityEngine;

	public class LevelEndedConfiguration
	{
		public SplashLevelEnded.HeaderType headerSprite = SplashLevelEnded.HeaderType.pilotDown;
		public string hintText;
		/// <summary>
		/// A negative time makes SplashLevelEnded.updateView show the distance result instead of
		/// the time result; -1 is the default.
		/// </summary>
		public double time = -1d;
		public string adButtonText;
		public bool enableAdButton;
		public Action onAdRewardedVideoResultSuccess;
		public MobMediationManager.ADZones adZone;
		public int distance;
		public bool isDistanceBest;
		public double deltaTime;
		public int coins;
		public int xp;

		/// <summary>
		/// Random.Range with int bounds returns 1 to 99, so rnd &lt;= CRYSTAL_COINS_COEF picks the
		/// crystal offer for that many of 99 draws. If crystals are not picked or no crystal video
		/// is available, the coin offer is tried instead. A failed crystal check sets
		/// enableAdButton to false, and AdForCoins can switch it back on.
		/// </summary>
		public bool AdForCrystalOrCoins(int crystals, MobMediationManager.ADZones zoneCrystals, int coins, MobMediationManager.ADZones zoneCoins)
		{
			int rnd = UnityEngine.Random.Range(1, 100);

			if ((rnd <= CoreData.CRYSTAL_COINS_COEF) && AdForCrystal(crystals, zoneCrystals))
			{
				return true;
			}

			if (AdForCoins(coins, zoneCoins))
			{
				return true;
			}
			return false;
		}



		/// <summary>
		/// Refuel is offered only when the fuel ran out, the level has a nonzero energy limit and
		/// the roll passes REFUEL_COEF; coins are offered only in other states. On fuelEmpty with a
		/// failed roll, neither offer is tried, so false is returned and the ad fields keep their
		/// previous values.
		/// </summary>
		public bool AdsForRefuelOrCoins(CoreData.GameState gameState, int coins)
		{
			int rnd = UnityEngine.Random.Range(1, 100);

			if (rnd <= CoreData.REFUEL_COEF && CoreData.CurrentLevel.energyRealLimit != 0 && gameState == CoreData.GameState.fuelEmpty && AdForRefuel())
			{
				return true;
			}
			if (gameState != CoreData.GameState.fuelEmpty && AdForCoins(coins, MobMediationManager.ADZones.failCoins))
			{
				return true;
			}
			return false;
		}

		public bool AdForRefuel()
		{
			if (!MobMediationSDK.IsRewardedVideoAvalible(MobMediationManager.ADZones.failRefuel))
			{
				enableAdButton = false;
				return false;
			}

			adZone = MobMediationManager.ADZones.failRefuel;
			enableAdButton = true;
			onAdRewardedVideoResultSuccess = refuel_onAdRewardedVideoResult;
			adButtonText = TextPresets.Get(TextPresets.REFUEL_THE_ROVER);
			return true;
		}

		/// <summary>
		/// Restores energy to the limit, counts the refuel and decrements the gasoline death count.
		/// An empty-fuel state switches to returnToGame, while pilotDown or criticalAltitude starts
		/// the GameController.showSplashLevelEnd coroutine.
		/// </summary>
		private static void refuel_onAdRewardedVideoResult()
		{
			if (SplashDevMenu.isLogDebugInfo)
			{
				Debug.Log("GameModeNormal.makeRefuel : Video for fuel was finished.");
			}

			SplashLevelEnded splashLevelEnded = SplashController.Instance.splashLevelEnded;
			LevelParam level = CoreData.CurrentLevel;
			splashLevelEnded.CloseSplash();
			level.energy = level.energyRealLimit;
			++ level.countOfRefuel;
			-- level.totalDeathsByGazoline;

			if (CoreData.gameState == CoreData.GameState.fuelEmpty)
			{
				CoreData.gameState = CoreData.GameState.returnToGame;
			}
			else if (CoreData.gameState == CoreData.GameState.pilotDown ||
				CoreData.gameState == CoreData.GameState.criticalAltitude)
			{
				GameController.Instance.StartCoroutine(GameController.Instance.showSplashLevelEnd());
			}

			Analytics.Instance.LogEventFinishWatchAd(splashLevelEnded.ToString(), "rewarded", "refuel", 0);

			CoreData.CurrentLevel.alreadyActiveVideo = true;
			GameController.needActiveSplashEnd = false;
		}


		public bool AdForCrystal(int crystals, MobMediationManager.ADZones zone)
		{
			if (!MobMediationSDK.IsRewardedVideoAvalible(zone))
			{
				enableAdButton = false;
				return false;
			}

			adZone = zone;
			enableAdButton = true;
			// The lambda captures crystals, so the amount written on the button is the amount
			// granted.
			onAdRewardedVideoResultSuccess = () => crystal_onAdRewardedVideoResult(crystals);
			adButtonText = string.Format("{0}\n{1}{2}", TextPresets.Get(TextPresets.GET_FREE_CRYSTALS), crystals, TextPresets.CRYSTALS);
			return true;
		}

		private static void crystal_onAdRewardedVideoResult(int crystals)
		{
			CurrencyManager.AddMoney(crystals, CurrencyType.CRYSTALS, CurrencyManager.REASON_OF_CHANGE.rewarded_ads);
			Analytics.Instance.LogEventFinishWatchAd(SplashController.SplashNames.SplashLevelEnded.ToString(), "rewarded", CurrencyType.CRYSTALS.ToString(), crystals);
			CoreData.CurrentLevel.alreadyActiveVideo = true;
			GameController.needActiveSplashEnd = false;
		}

		public bool AdForCoins(int coins, MobMediationManager.ADZones zone)
		{
			if (!MobMediationSDK.IsRewardedVideoAvalible(zone))
			{
				enableAdButton = false;
				return false;
			}

			adZone = zone;
			enableAdButton = true;
			onAdRewardedVideoResultSuccess = () => coins_onAdRewardedVideoResult(coins);
			adButtonText = string.Format("{0}\n{1}{2}", TextPresets.Get(TextPresets.GET_FREE_COINS), coins, TextPresets.COINS);
			return true;
		}

		static void coins_onAdRewardedVideoResult(int coins)
		{
			SplashLevelEnded splashLevelEnded = SplashController.Instance.splashLevelEnded;
			int getCoins = CoreData.GetVideoViewBonus(CurrencyType.COINS);

			if (SplashDevMenu.isLogDebugInfo)
			{
				Debug.Log("GameModeNormal.AdsForRefuelOrCoins_onAdRewardedVideoResult : Awarded " + getCoins + " " + splashLevelEnded.name);
			}

			CurrencyManager.AddMoney(getCoins,
									CurrencyType.COINS,
									CurrencyManager.REASON_OF_CHANGE.rewarded_video_level_end);

			Analytics.Instance.LogEventFinishWatchAd(SplashController.SplashNames.SplashLevelEnded.ToString(), "rewarded", CurrencyType.COINS.ToString(), getCoins);

			CoreData.CurrentLevel.alreadyActiveVideo = true;
			GameController.needActiveSplashEnd = false;
		}
	}
}
