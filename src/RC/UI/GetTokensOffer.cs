using System;
using RC.Currency;
using RC.SDK;
using RC.SDK.AdNetwork;
using RC2;
using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// Offer of Xmas tokens when the player lacks them: watch a video for
	/// CoreDataShop.XMAS2016_TOKENS_REWARDED_AD tokens (the same once-per-12-hours video as the
	/// event menu's), or go to the event page and complete its levels.
	/// </summary>
	public class GetTokensOffer : SplashBase
	{
		/// <summary>
		/// Shared with XmasEvenetMenu's video button: one video reward per 12 hours.
		/// </summary>
		private const string LAST_VIDEO_KEY = "Xmas2016_XmasEvenetMenu_WatchAdsBtn";
		private const int TOKENS_AD_PLACEMENT = 7;

		[SerializeField]
		private ShadowTextMesh titleText;
		[SerializeField]
		private tk2dTextMesh videoText;
		[SerializeField]
		private SimpleBtn btnVideo;
		[SerializeField]
		private tk2dTextMesh playText;
		[SerializeField]
		private SimpleBtn btnPlay;
		[SerializeField]
		private SimpleBtn btnClose;

		private bool waitingForVideo;

		protected override void Awake()
		{
			base.Awake();
			gameObject.SetActive(false);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			btnVideo.OnButtonClick += btnVideoClick;
			btnPlay.OnButtonClick += btnPlayClick;
			btnClose.OnButtonClick += btnCloseClick;

			titleText.setText(TextPresets.Get(TextPresets.XMAS2016_GET_YOUR_FREE_TOKENS));
			videoText.text = TextPresets.Get(TextPresets.WATCH_VIDEO_TO_GET) + " " + CoreDataShop.XMAS2016_TOKENS_REWARDED_AD;
			playText.text = TextPresets.Get(TextPresets.COMPLETE_TO_GET);
			btnPlay.SetText(TextPresets.Get(TextPresets.Play), 0.65f);
			btnVideo.SetText(TextPresets.Get(TextPresets.Watch_AD), 0.65f);
			btnVideo.gameObject.SetActive(videoAvailable());
			// The event page is reached from the menu only, and not from the page itself.
			bool canGoToEvent = CoreData.gameState == CoreData.GameState.mainMenu && PageController.CurrentPage != Pages.Id.XmasEvent;
			btnPlay.gameObject.SetActive(canGoToEvent);
			playText.gameObject.SetActive(canGoToEvent);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			btnVideo.OnButtonClick -= btnVideoClick;
			btnPlay.OnButtonClick -= btnPlayClick;
			btnClose.OnButtonClick -= btnCloseClick;
			setWaitingForVideo(false);
		}

		/// <summary>
		/// A video is offered when one is ready, the network time is known and the last reward is
		/// 12 hours old (a missing or unreadable date counts as old).
		/// </summary>
		private static bool videoAvailable()
		{
			if (!MobMediationSDK.IsRewardedVideoAvalible(MobMediationManager.ADZones.none) || !NTP.IsOk)
			{
				return false;
			}
			DateTime last = DateTime.MinValue;
			DateTime.TryParse(PlayerPrefs.GetString(LAST_VIDEO_KEY), out last);
			return (NTP.Instance.DateNow - last).TotalHours >= 12;
		}

		private void btnVideoClick(object sender)
		{
			setWaitingForVideo(true);
			SplashManager.Instance.gameObject = gameObject;
			SplashManager.loadAd(TOKENS_AD_PLACEMENT);
		}

		private void setWaitingForVideo(bool value)
		{
			if (waitingForVideo == value) return;
			waitingForVideo = value;
			if (value) MobMediationSDK.OnAdRewardedSuccess += onAdRewardedVideoResultSuccess;
			else MobMediationSDK.OnAdRewardedSuccess -= onAdRewardedVideoResultSuccess;
		}

		private void onAdRewardedVideoResultSuccess()
		{
			setWaitingForVideo(false);
			Currency.Currency tokens = CurrencyManager.GetCurrency(CurrencyType.TOKENS);
			tokens.AddMoney(CoreDataShop.XMAS2016_TOKENS_REWARDED_AD);
			Analytics.Instance.LogEventBalanceTokensChange(CurrencyManager.REASON_OF_CHANGE.rewarded_ads, CoreDataShop.XMAS2016_TOKENS_REWARDED_AD, tokens.Balance);
			PlayerPrefs.SetString(LAST_VIDEO_KEY, (NTP.IsOk ? NTP.Instance.DateNow : DateTime.UtcNow).ToString());
			CloseSplash();
		}

		private void btnPlayClick(object sender)
		{
			CloseSplash();
			PageController.MoveToPageByIdFunc(Pages.Id.XmasEvent);
		}

		private void btnCloseClick(object sender)
		{
			CloseSplash();
		}
	}
}
