using RC.DataItem.Purchase;
using RC.SDK;
using RC.SDK.AdNetwork;
using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// Ad and store shim: shows the ads the scripts ask for by placement code and starts the
	/// crystal pack purchases; the replies come back through the ad and store callbacks.
	/// </summary>
	public class SplashManager : MonoBehaviour
	{
		public enum SplashType
		{
			/// <summary>
			/// Interstitial when the main menu opens.
			/// </summary>
			InStart,
		}

		private static SplashManager instanceCache;

		/// <summary>
		/// Placement codes of loadAd: the ad zone of each, and whether it is a rewarded video.
		/// </summary>
		private static readonly MobMediationManager.ADZones[] placementZones =
		{
			MobMediationManager.ADZones.video,          // 0 level end / challenge tier (interstitial)
			MobMediationManager.ADZones.storeCrystals,  // 1 store video
			MobMediationManager.ADZones.freeSpin,       // 2 roulette
			MobMediationManager.ADZones.failCheckpoint, // 3 checkpoint
			MobMediationManager.ADZones.video,          // 4 unused
			MobMediationManager.ADZones.stopADS,        // 5 stop-ads
			MobMediationManager.ADZones.winCoins,       // 6 level-end offer
			MobMediationManager.ADZones.none,           // 7 Xmas tokens
		};

		/// <summary>
		/// The crystal packs that pay(index) buys, in index order.
		/// </summary>
		private static readonly CoreDataShop.PurchaseType[] crystalPacks =
		{
			CoreDataShop.PurchaseType.CRYSTAL_PACK,
			CoreDataShop.PurchaseType.CRYSTAL_SACK,
			CoreDataShop.PurchaseType.CRYSTAL_BAG,
			CoreDataShop.PurchaseType.CRYSTAL_TRUCK,
			CoreDataShop.PurchaseType.CRYSTAL_MOUNTAIN,
		};

		private const int PLACEMENT_STORE_VIDEO = 1;
		private const int PLACEMENT_STOP_ADS = 5;

		/// <summary>
		/// The object that asked for the last ad (set by the caller before loadAd). Hides
		/// Component.gameObject on purpose; this component's own object is base.gameObject.
		/// </summary>
		public new GameObject gameObject;

		/// <summary>
		/// The store video item waiting for its reward.
		/// </summary>
		public VideoAdInfo videoAdInfo;

		/// <summary>
		/// Reward handler of the last rewarded request that the requester does not take itself.
		/// </summary>
		private static MobMediationSDK.AdRewardedSuccess pendingReward;

		public static SplashManager Instance
		{
			get { return instanceCache; }
		}

		/// <summary>
		/// False while splashes and interstitials must stay away (e.g. the first run goes straight
		/// into a level).
		/// </summary>
		public static bool IsSplashShowingAllowed { get; set; } = true;

		public static void Init(SplashManager prefab)
		{
			if (instanceCache != null)
			{
				return;
			}
			instanceCache = Instantiate(prefab);
			DontDestroyOnLoad(instanceCache);
		}

		public static void MyLog(string message)
		{
			if (SplashDevMenu.isLogDebugInfo)
			{
				Debug.Log("SplashManager : " + message);
			}
		}

		/// <summary>
		/// Shows the ad of a placement code. Rewarded placements show a video; its reward reaches
		/// the requester's OnAdRewardedSuccess handler (store video and stop-ads are completed
		/// here). Code 0 is an interstitial.
		/// </summary>
		public static void loadAd(int placement)
		{
			if (placement < 0 || placement >= placementZones.Length)
			{
				Debug.LogWarning("SplashManager.loadAd : unknown placement " + placement);
				return;
			}
			MobMediationManager.ADZones zone = placementZones[placement];
			if (placement == 0)
			{
				showInterstitial(zone, "LevelEnd");
				return;
			}

			MyLog("loadAd rewarded " + placement + " zone " + zone);
			setPendingReward(null);
			if (placement == PLACEMENT_STORE_VIDEO)
			{
				setPendingReward(completeStoreVideo);
			}
			else if (placement == PLACEMENT_STOP_ADS)
			{
				setPendingReward(completeStopAds);
			}

			string windowId = "placement" + placement;
			if (MobMediationManager.Instance != null)
			{
				if (!MobMediationManager.Instance.IsRewardedAvalible(zone))
				{
					MyLog("loadAd : no rewarded video for " + zone);
					setPendingReward(null);
					return;
				}
				MobMediationManager.Instance.ShowRewarded(zone, windowId);
			}
			else
			{
				MobMediationSDK.ShowRewardedVideo(zone, windowId);
			}
		}

		public static void loadAd(SplashType type)
		{
			showInterstitial(MobMediationManager.ADZones.applicationActive, type.ToString());
		}

		public static void loadAd(AdsManager.AdType type)
		{
			showInterstitial(MobMediationManager.ADZones.video, type.ToString());
		}

		/// <summary>
		/// Buys crystal pack index (0 = the smallest) through the store; the store's callback
		/// provides the crystals.
		/// </summary>
		public static void pay(int index)
		{
			if (index < 0 || index >= crystalPacks.Length)
			{
				Debug.LogWarning("SplashManager.pay : unknown pack " + index);
				return;
			}
			InApplicationPurchaseInfo info;
			PurchaseInfo purchase;
			if (!CoreDataShop.Purchases.TryGetValue(crystalPacks[index], out purchase)
				|| (info = purchase as InApplicationPurchaseInfo) == null)
			{
				Debug.LogWarning("SplashManager.pay : no in-app item for " + crystalPacks[index]);
				return;
			}
			MyLog("pay " + info.ProductID);
			NativeSDK.MakeTransaction(info.ProductID);
		}

		private static void showInterstitial(MobMediationManager.ADZones zone, string windowId)
		{
			if (!IsSplashShowingAllowed)
			{
				MyLog("interstitial " + windowId + " skipped: splashes not allowed");
				return;
			}
			if (MobMediationManager.Instance != null)
			{
				// The manager applies the new-player, payer and cooldown gates itself.
				if (MobMediationManager.Instance.IsInterstitialAvalible(zone))
				{
					MobMediationManager.Instance.ShowInterstitial(zone, windowId);
				}
			}
			else if (MobMediationSDK.IsInterstitialAvalible(zone))
			{
				MobMediationSDK.ShowInterstitial(zone, windowId);
			}
		}

		private static void setPendingReward(MobMediationSDK.AdRewardedSuccess handler)
		{
			if (pendingReward != null)
			{
				MobMediationSDK.OnAdRewardedSuccess -= pendingReward;
			}
			pendingReward = handler;
			if (handler != null)
			{
				MobMediationSDK.OnAdRewardedSuccess += handler;
			}
		}

		private static void completeStoreVideo()
		{
			setPendingReward(null);
			if (Instance != null && Instance.videoAdInfo != null)
			{
				VideoAdInfo info = Instance.videoAdInfo;
				Instance.videoAdInfo = null;
				info.CompleteAction();
			}
		}

		private static void completeStopAds()
		{
			setPendingReward(null);
			GameObject requester = Instance != null ? Instance.gameObject : null;
			if (requester != null)
			{
				requester.SendMessage("onAdRewardedVideoResultSuccess", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
