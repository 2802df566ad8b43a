using UnityEngine;

namespace RC.UI
{
	/// <summary>
	/// Shown every few interstitials: any purchase removes the ads, so it leads to the crystal
	/// shop, or to the video that blocks ads for a while (SplashADSMessage).
	/// </summary>
	public class StopADSOffer : SplashBase
	{
		[SerializeField]
		private ShadowTextMesh titleText;
		[SerializeField]
		private tk2dTextMesh messageText;
		[SerializeField]
		private SimpleBtn btnShop;
		[SerializeField]
		private SimpleBtn btnWatchVideo;
		[SerializeField]
		private SimpleBtn btnClose;

		protected override void Awake()
		{
			base.Awake();
			// Hidden from the start, so the handlers and texts in OnEnable are set up only once
			// the splash is shown.
			gameObject.SetActive(false);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			// Subscribed here and removed in OnDisable, so reopening the splash never adds a
			// second handler to a button.
			btnShop.OnButtonClick += btnShopClick;
			btnWatchVideo.OnButtonClick += btnWatchVideoClick;
			btnClose.OnButtonClick += btnCloseClick;
			titleText.setText(TextPresets.Get(TextPresets.Stop_ads));
			messageText.text = TextPresets.Get(TextPresets.Adfree_with_every_purchase);
			btnShop.SetText(TextPresets.Get(TextPresets.GET_COINS), 0.65f);
			btnWatchVideo.SetText(TextPresets.Get(TextPresets.Watch_AD), 0.65f);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			btnShop.OnButtonClick -= btnShopClick;
			btnWatchVideo.OnButtonClick -= btnWatchVideoClick;
			btnClose.OnButtonClick -= btnCloseClick;
		}

		private void btnShopClick(object sender)
		{
			// Every button closes this splash first; the next one opens only if SplashController
			// has it.
			CloseSplash();
			SplashCoinsShop shop = SplashController.Instance.splashCoinsShop;
			if (shop != null)
			{
				shop.needCrystals = -1;
				shop.OpenSplash();
			}
		}

		private void btnWatchVideoClick(object sender)
		{
			CloseSplash();
			if (SplashController.Instance.splashADSMessage != null)
			{
				SplashController.Instance.splashADSMessage.OpenSplash();
			}
		}

		private void btnCloseClick(object sender)
		{
			CloseSplash();
		}
	}
}
