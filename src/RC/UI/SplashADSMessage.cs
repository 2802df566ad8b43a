/*
 * A splash window that offers to stop ads in exchange for a rewarded video. It starts hidden. Each
 * time it is enabled it fills its texts and hooks the watch button, and it unhooks on disable, so
 * repeated opens never stack handlers. The watch button hands this object to SplashManager and
 * requests ad type 5. A rewarded success then starts the BlockAd alarm, closes the window, logs
 * analytics and refreshes the settings menu.
 */
using RC.SDK;
using RC.SDK.AdNetwork;
using RC.UI;
using UnityEngine;

namespace RC.UI
{
    public class SplashADSMessage : BaseWindow
    {
        [SerializeField]
        private SimpleBtn btnWatchVideo;
        [SerializeField]
        private tk2dTextMesh titleText;
        [SerializeField]
        private tk2dTextMesh messageText;
        [SerializeField]
        private tk2dTextMesh btnText;

		protected override void Awake()
		{
			base.Awake();
            // The window is hidden after base setup and appears only when something opens it as a
            // splash.
            base.gameObject.SetActive(false);
        }

		protected override void OnEnable()
		{
			base.OnEnable();

            btnWatchVideo.OnButtonClick += watchVideo;
            titleText.text = TextPresets.Get(TextPresets.Stop_ads);
            // When the no-ads text option is off, a single space is written in place of the
            // message.
            messageText.text = CoreDataOptions.noADSTextEnabled ? TextPresets.Get(TextPresets.Ads_are_completely_removed) : " ";
            btnText.text = TextPresets.Get(TextPresets.Watch_AD);
        }

        protected override void OnDisable()
		{
			base.OnDisable();
            btnWatchVideo.OnButtonClick -= watchVideo;
        }

        private void watchVideo(object sender)
        {
            if(SplashDevMenu.isLogDebugInfo)
                UnityEngine.Debug.Log("SplashADSMessage.watchVideo : ShowAd StopADS");

            SplashManager.Instance.gameObject = this.gameObject;
            SplashManager.loadAd(5);
        }

        public override void CloseSplash()
		{
            // Without a SplashController, the window just deactivates itself.
            if(SplashController.Instance != null)
            {
                SplashController.Instance.CloseSplash(splashName);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        private void ShowAd()
        {
            if(MobMediationSDK.IsRewardedVideoAvalible(MobMediationManager.ADZones.stopADS))
            {
                // The reward handler is added only after availability is confirmed, and the
                // success handler removes it again.
                MobMediationSDK.OnAdRewardedSuccess += this.onAdRewardedVideoResultSuccess;

                if(SplashDevMenu.isLogDebugInfo)
                    UnityEngine.Debug.Log("SplashADSMessage.ShowAd : zoneIDStopADS");

                MobMediationSDK.ShowRewardedVideo(MobMediationManager.ADZones.stopADS, this.splashName.ToString());
            }
        }

        public void onAdRewardedVideoResultSuccess()
        {
            if(SplashDevMenu.isLogDebugInfo)
                UnityEngine.Debug.Log("SplashADSMessage.onAdRewardedVideoFinished");

            // Registers the BlockAd alarm using the Block_ad_time preset.
            GlobalTimeCounter.AddNewAlarm("BlockAd", TimerPresets.Block_ad_time, false);
            this.CloseSplash();

            Analytics.Instance.LogEventFinishWatchAd(this.splashName.ToString(), "rewarded", "BlockAd", 0);
            // Unsubscribing here keeps one ShowAd from crediting a second reward through a stale
            // handler.
            MobMediationSDK.OnAdRewardedSuccess -= this.onAdRewardedVideoResultSuccess;
            RC2.Settings.UpdateSettingMenu();
        }
    }
}
