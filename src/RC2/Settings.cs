/*
 * Drives the settings page. It mirrors the stored sound options into toggle buttons and forwards
 * button presses to splash windows, GameCenterSDK boards, forced sync and external links. It also
 * stacks the visible buttons through Positioning entries. Every event hook, including the static
 * UpdateSettingMenu action that other code invokes to refresh the page, is added in OnEnable and
 * removed in OnDisable. Each Positioning entry stacks only active transforms, so any change in
 * button visibility must be followed by Positionin to close gaps, as btnSynchronizeCreate does
 * after showing the sync button.
 */
using System;
using RC;
using RC.SDK;
using RC.UI;
using UnityEngine;

namespace RC2
{
	public class Settings : MonoBehaviour
	{
		/// <summary>
		/// Starts as a no-op lambda, so callers can invoke it without a null check even while no
		/// settings page is enabled.
		/// </summary>
		public static Action UpdateSettingMenu = new Action(() => {});

		[SerializeField]
		private Positioning[] positionings;

		[SerializeField]
		private Page page;
		[SerializeField]
		private SimpleBtn languageButton;
		[SerializeField]
		private SimpleBtn stopAdsButton;
		[SerializeField]
		private SimpleBtn statsButton;
		[SerializeField]
		private SimpleBtn helpButton;
		[SerializeField]
		private SimpleBtn synchronizeButton;
		[SerializeField]
		private SimpleBtn gameCenterButton;
		[SerializeField]
		private SimpleBtn achievementsButton;
		[SerializeField]
		private SimpleBtn privacyButton;
		[SerializeField]
		private SimpleBtn discordButton;
		[SerializeField]
		private BtnOnOff everyplayRecordButton;
		[SerializeField]
		private BtnOnOff soundMusicButton;
		[SerializeField]
		private BtnOnOff soundEffectButton;

		private void Awake()
		{
			// Set in Awake before the object is hidden, so the page's come-in hook is in place
			// before the page first shows.
			this.page.OnComeInStart = new Action(this.comeInThisPageStart);
			this.gameObject.SetActive(false);
		}

		private void Start()
		{
		}

		private void OnEnable()
		{
			if(SplashDevMenu.isLogDebugInfo)
				UnityEngine.Debug.Log("Settings.OnEnable (141f31)");

			// Toggle states are copied from the stored options before their change handlers are
			// attached, so this copy does not pass through the handlers here.
			this.soundEffectButton.stateOn = CoreDataOptions.soundEffectActive;
			this.soundMusicButton.stateOn = CoreDataOptions.soundMusicActive;
			this.everyplayRecordButton.stateOn = CoreDataOptions.EveryplayEnable;

			GlobalTimeCounter.OnApplicationActive += this.onApplicationActive;
			GameCenterSDK.ConnectWasSuccess += this.btnSynchronizeCreate;
			// The sync button starts hidden and appears only when a GameCenterSDK connection
			// succeeds while sync is enabled.
			this.synchronizeButton.gameObject.SetActive(false);

			this.languageButton.OnButtonClick += this.languageButtonClick;
			this.stopAdsButton.OnButtonClick += this.stopAdsButtonClick;
			this.statsButton.OnButtonClick += this.statsButtonClick;
			this.helpButton.OnButtonClick += this.helpButtonClick;
			this.synchronizeButton.OnButtonClick += this.btnSynchronizeClick;
			this.everyplayRecordButton.OnStateChanged += this.everyplayRecordButtonClick;
			this.soundMusicButton.OnStateChanged += this.soundMusicButtonClick;
			this.soundEffectButton.OnStateChanged += this.soundEffectButtonClick;
			this.gameCenterButton.OnButtonClick += this.gameCenterButtonClick;
			this.achievementsButton.OnButtonClick += this.achievementsButtonClick;
			this.privacyButton.OnButtonClick += this.privacyButtonClick;
			// Lets any caller of UpdateSettingMenu, such as the stop-ads window after a reward,
			// re-check the ads button on this page.
			UpdateSettingMenu += this.updateMenuAction;
			this.discordButton.OnButtonClick += this.discordButtonClick;

			this.gameCenterButton.btnTextMesh.text = TextPresets.Get(TextPresets.LEADERBOARD);
			this.achievementsButton.btnTextMesh.text = TextPresets.Get(TextPresets.ACHIEVEMENTS);

			this.checkActiveADSButton();
			this.everyplayRecordButton.gameObject.SetActive(false);

			this.Positionin();

			this.helpButton.gameObject.SetActive(false);
			this.gameCenterButton.gameObject.SetActive(false);
			this.achievementsButton.gameObject.SetActive(false);
			this.privacyButton.gameObject.SetActive(false);
			this.discordButton.gameObject.SetActive(false);
			this.languageButton.gameObject.SetActive(false);
		}

		private void OnDisable()
		{
			if(SplashDevMenu.isLogDebugInfo)
				UnityEngine.Debug.Log("Settings.OnDisable (141f31)");

			this.languageButton.OnButtonClick -= this.languageButtonClick;
			this.stopAdsButton.OnButtonClick -= this.stopAdsButtonClick;
			this.statsButton.OnButtonClick -= this.statsButtonClick;
			this.helpButton.OnButtonClick -= this.helpButtonClick;
			this.synchronizeButton.OnButtonClick -= this.btnSynchronizeClick;
			this.gameCenterButton.OnButtonClick -= this.gameCenterButtonClick;
			this.achievementsButton.OnButtonClick -= this.achievementsButtonClick;
			this.everyplayRecordButton.OnStateChanged -= this.everyplayRecordButtonClick;
			this.soundMusicButton.OnStateChanged -= this.soundMusicButtonClick;
			this.soundEffectButton.OnStateChanged -= this.soundEffectButtonClick;
			this.privacyButton.OnButtonClick -= this.privacyButtonClick;
			UpdateSettingMenu -= this.updateMenuAction;
			this.discordButton.OnButtonClick -= this.discordButtonClick;

			// These match the two global subscriptions made in OnEnable; left in place, they would
			// keep calling into a disabled page.
			GlobalTimeCounter.OnApplicationActive -= this.onApplicationActive;
			GameCenterSDK.ConnectWasSuccess -= this.btnSynchronizeCreate;
		}

		public void Positionin()
		{
			foreach(var positioning in this.positionings)
			{
				positioning.Positionin();
			}
		}

		private void onApplicationActive(int flag)
		{
			// Only flag 1 triggers a re-check; other values are ignored.
			if(flag == 1)
			{
				this.checkActiveADSButton();
			}
		}

		private void updateMenuAction()
		{
			this.checkActiveADSButton();
		}

		private void btnSynchronizeCreate()
		{
			// With sync disabled, the button stays hidden and the layout is unchanged.
			if(!SyncManager.IsSyncEnabled)
				return;

			this.synchronizeButton.gameObject.SetActive(true);
			// Re-stacks the layout so the newly active sync button gets a slot.
			this.Positionin();
		}

		private void languageButtonClick(object sender)
		{
			SplashController.Instance.splashSwitchLanguage.OpenSplash();
		}

		private void stopAdsButtonClick(object sender)
		{
			SplashController.Instance.splashADSMessage.OpenSplash();
		}

		private void statsButtonClick(object sender)
		{
			SplashController.Instance.splashStatistics.OpenAndSetContent();
		}

		private void helpButtonClick(object sender)
		{
			SplashController.Instance.splashHelp.OpenSplash();
		}

		private void btnSynchronizeClick(object sender)
		{
			SyncManager.StartForceSync();
		}

		private void forumButtonClick(object sender)
		{
			Application.OpenURL(URLPresets.Forums_Page_RoverCraft);
		}

		private void facebookButtonClick(object sender)
		{
		}

		private void gameCenterButtonClick(object sender)
		{
			GameCenterSDK.OpenDefBoard();
		}

		private void achievementsButtonClick(object sender)
		{
			GameCenterSDK.OpenAchievements();
		}

		private void privacyButtonClick(object sender)
		{
			SplashController.Instance.splashWithdrawConsent.OpenSplash();
		}

		private void soundEffectButtonClick(bool state)
		{
			// Toggle changes are written straight to CoreDataOptions, with no confirmation step.
			CoreDataOptions.soundEffectActive = state;
		}

		private void soundMusicButtonClick(bool state)
		{
			CoreDataOptions.soundMusicActive = state;
		}

		private void everyplayRecordButtonClick(bool state)
		{
		}

		private void comeInThisPageStart()
		{
			// Hides the top bar and shows the play button controller for this page when the page
			// starts to come in.
			BarController.Instance.gameObject.SetActive(false);
			KTplayButtonController.Show(this);
		}

		private void discordButtonClick(object sender)
		{
			Application.OpenURL(URLPresets.DiscordSite);
		}

		private void checkActiveADSButton()
		{
			// The stop-ads button is hidden in every case, whatever state the app is in.
			this.stopAdsButton.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A serializable layout entry that stacks a set of transforms inside one container, each
	/// offset by a fixed step.
	/// </summary>
	[Serializable]
	class Positioning
	{
		[SerializeField]
		private Transform containers;
		[SerializeField]
		private Transform[] transforms;
		[SerializeField]
		private Vector3 vectorDisplacement = Vector3.down;

		public void Positionin()
		{
			// Each active transform is reparented to the container and placed at the running
			// offset, which grows by vectorDisplacement only for active transforms. Example: three
			// transforms with the middle one inactive and the default step of down end at local
			// positions (0,0,0) and (0,-1,0).
			Vector3 nextPositionDynamic = Vector3.zero;

			foreach(var tm in this.transforms)
			{
				// activeSelf ignores the parent's state, so a transform switched off itself is
				// skipped, while one under an inactive parent is still placed.
				if(!tm.gameObject.activeSelf)
					continue;

				tm.parent = this.containers;
				tm.localPosition = nextPositionDynamic;

				nextPositionDynamic += this.vectorDisplacement;
			}
		}
	}
}
