/*
 * Offers coins for watching a rewarded video ad in the shop. Available asks the mediation SDK
 * whether a storeCrystals video is ready. PurchaseAction stores this offer on the shared
 * SplashManager instance and then loads an ad. ShowAd subscribes the success handler before
 * showing the video. That handler unsubscribes itself and then calls CompleteAction, which runs
 * the base completion, raises onUpdate and logs the watch to analytics.
 */
using static RC.CoreDataShop;
using RC.Currency;
using RC.SDK;
using RC.SDK.AdNetwork;
using RC.UI;
using System;
using UnityEngine;

namespace RC.DataItem.Purchase
{
	public class VideoAdInfo : PurchaseInfo
	{
		/// <summary>
		/// The sprite and both texts are fixed. The reward is gameCoins, and the sale currency is
		/// zero coins.
		/// </summary>
		public VideoAdInfo(PurchaseType purchaseType, CurrencyItem gameCoins) : base(purchaseType, "icon_shop_videoad", TextPresets.WATCH_VIDEO, TextPresets.COINS_WATCH_VIDEO_AD_DESCRIPTION, gameCoins, new CurrencyItem(0, CurrencyType.COINS))
		{
		}

		public override bool Available()
		{
			return MobMediationSDK.IsRewardedVideoAvalible(MobMediationManager.ADZones.storeCrystals);
		}

		public override void PurchaseAction()
		{
			SplashManager.Instance.videoAdInfo = this;
			SplashManager.loadAd(1);
		}

		private void ShowAd()
		{
			if (SplashDevMenu.isLogDebugInfo)
			{
				Debug.Log("VideoAdInfo.ShowAd : ShowRewardedVideo zoneIDcoins");
			}
			if (MobMediationSDK.IsRewardedVideoAvalible(MobMediationManager.ADZones.storeCrystals))
			{
				// The handler is attached before the show call so the success event is caught. It
				// removes itself when it runs, so a later reward does not complete this offer
				// again.
				MobMediationSDK.OnAdRewardedSuccess += onAdRewardedVideoResultSuccess;
				MobMediationSDK.ShowRewardedVideo(MobMediationManager.ADZones.storeCrystals, SplashController.SplashNames.SplashCoinShop.ToString());
			}
		}

		private void onAdRewardedVideoResultSuccess()
		{
			if (SplashDevMenu.isLogDebugInfo)
			{
				Debug.Log("VideoAdInfo.onAdRewardedVideoResultSuccess : AdRewardedVideo finished");
			}
			MobMediationSDK.OnAdRewardedSuccess -= onAdRewardedVideoResultSuccess;
			CompleteAction();
		}

		public override void CompleteAction()
		{
			base.CompleteAction();
			onUpdate(this, EventArgs.Empty);
			// The logged currency type and amount come from GameCurrency.
			Analytics.Instance.LogEventFinishWatchAd(SplashController.SplashNames.SplashCoinShop.ToString(), "rewarded", GameCurrency.CurrencyType.ToString(), GameCurrency.Money);
		}
	}
}
