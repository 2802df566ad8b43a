/*
 * Drives the end-of-level splash. OnEnable takes a LevelEndedConfiguration from the current game
 * mode (finish or failure), saves the record flight time and the level, fills the widgets through
 * updateView and starts the showContent coroutine. updateView first hides every optional part and
 * then turns on only those the configuration asks for; showContent reveals the visible ones in
 * sequence. buttonIsActive stays false until that sequence ends, and the click and back-button
 * handlers return early before then. OnDisable reverses the per-enable subscriptions, destroys the
 * photo objects it created and drops the configuration.
 */
namespace RC.UI
{

	using Currency;
	using DG.Tweening;
	using Level;
	using RC.SDK;
	using RC.SDK.AdNetwork;
	using RC2;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	public class SplashLevelEnded : SplashBase
	{
		#region Inspector

		[Header("Anchors")]
		[SerializeField] private Transform lowerCenterAnchor;
		[SerializeField] private Transform middleLeftAnchorOffset;
		[SerializeField] private Transform middleRightAnchorOffset;
		[SerializeField] private Transform upperCenterAnchor;

		[Header("Header")]
		[SerializeField] private tk2dSprite headerSprite;
		[SerializeField] private tk2dTextMesh hintText;

		[Header("Reward")]
		[SerializeField] private Transform rewardCointainer;
		[SerializeField] private ShadowTextMesh rewardText;

		[Header("Distance")]
		[SerializeField] private Transform distanceContaner;
		[SerializeField] private ShadowTextMesh distanceText;
		[SerializeField] private tk2dSprite bestDistanceIcon;

		[Header("Time")]
		[SerializeField] private Transform timeContaner;
		[SerializeField] private ShadowTextMesh timeText;
		[SerializeField] private ShadowTextMesh deltaTimeText;
		[SerializeField] private tk2dSprite newRecordIcon;

		[Header("Ad")]
		[SerializeField] private Transform adButtonContainer;
		[SerializeField] private ShadowTextMesh adText;
		[SerializeField] private SimpleBtn adButton;
		[SerializeField] private ShadowTextMesh adButtonText;
		[SerializeField] private tk2dBaseSprite adButtonTextIcon;

		[Header("ShareVideo")]
		[SerializeField] private Transform shareVideoContainer;
		[SerializeField] private tk2dUIItem shareVideoButton;
		[SerializeField] private tk2dSlicedSprite shareVideoBackground;

		[Header("Other")]
		[SerializeField] private SimpleBtn watchLevelReplaysButton;
		[SerializeField] private CheckpointLevelEnd checkpointLevelEnd;
		#endregion
		private List<tk2dSpriteFromTexture> spritesFromTexture = new List<tk2dSpriteFromTexture>();
		private List< GameObject > allbtnPhotoSharingList = new List<GameObject>();
		private bool buttonIsActive;
		private LevelEndedConfiguration configuration;
		private Transform resultContainer;
		/// <summary>
		/// Game state captured on enable, so later changes to CoreData.gameState during the splash
		/// do not alter which branches run.
		/// </summary>
		private CoreData.GameState spashGameState;

		/// <summary>
		/// Last value given to adEnable; the setter compares against it so handlers are added or
		/// removed once per change, never twice.
		/// </summary>
		private bool adEnableCache;
		/// <summary>
		/// Set true near the end of showContent and false in OnDisable. It subscribes to the global
		/// rewarded-success event even when the ad button is hidden, and
		/// onAdRewardedVideoResultSuccess then simply skips a null callback.
		/// </summary>
		private bool adEnable
		{
			set
			{
				if (value == adEnableCache)
				{
					return;
				}

				adEnableCache = value;

				if (value)
				{
					MobMediationSDK.OnAdRewardedSuccess += onAdRewardedVideoResultSuccess;
					adButton.OnButtonClick += watchVideoBtnClick;
				}
				else
				{
					MobMediationSDK.OnAdRewardedSuccess -= onAdRewardedVideoResultSuccess;
					adButton.OnButtonClick -= watchVideoBtnClick;
				}
			}
		}

		/// <summary>
		/// Starts inactive so that OnEnable runs each time the splash is shown. The device offset
		/// is added to the share container only here, once per object.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			DOTween.Init();
			DOTween.timeScale = 1;
			gameObject.SetActive(false);
			shareVideoContainer.localPosition += CameraConfig.GetDeviceOffset;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			shareVideoButton.OnRelease -= shareVideoBtnClick;
		}

		/// <summary>
		/// The share button handler lives for the object's lifetime, added in Start and removed in
		/// OnDestroy, unlike the handlers managed in OnEnable and OnDisable.
		/// </summary>
		protected override void Start()
		{
			base.Start();
			shareVideoButton.OnRelease += shareVideoBtnClick;
		}

		protected override void OnEnable()
		{
			SplashManager.loadAd(0);
			spashGameState = CoreData.gameState;
			checkpointLevelEnd.transform.localPosition = Vector3.zero;
			checkpointLevelEnd.gameObject.SetActive(false);
			watchLevelReplaysButton.OnButtonClick += btnWatchLevelReplaysClick;
			CheckpointLevelEnd.OnReset += CloseSplash;

			if (spashGameState == CoreData.GameState.finish)
			{
				configuration = CoreData.gameMode.SplashLevelEnded_Finish();
			}
			else
			{
				configuration = CoreData.gameMode.SplashLevelEnded_Failure();
			}

			resizeBgFade();
			buttonIsActive = false;
			// Loot stays disabled while the splash is open and is re-enabled in OnDisable.
			BaseLoot.EnableLoot = false;
			saveAirTime();
			CoreDataSaver.SaveCurrentLevel();

			// Without a configuration the splash closes before updateView reads it.
			if (configuration == null)
			{
				CloseSplash();
				return;
			}

			updateView();
			setSplashElement();
			StartCoroutine(showContent());


			if (spashGameState == CoreData.GameState.finish)
			{
				appsFlyerSdk();
				AudioManager.PlayFx(AudioManager.ClipNameID.UI_LevelEndFinish);
			}
		}

		protected override void OnDisable()
		{
			BaseLoot.EnableLoot = true;
			configuration = null;
			// Assigning false removes the rewarded-success and ad-button handlers only if
			// showContent had added them.
			adEnable = false;
			CheckpointLevelEnd.OnReset -= CloseSplash;
			watchLevelReplaysButton.OnButtonClick -= btnWatchLevelReplaysClick;
			foreach (var photobtn in allbtnPhotoSharingList)
			{
				Destroy(photobtn);
			}
			
			allbtnPhotoSharingList.Clear();

			foreach (tk2dSpriteFromTexture photo in spritesFromTexture)
			{
				if (photo != null)
				{
					Destroy(photo.gameObject);
				}
			}

			spritesFromTexture.Clear();
		}

		/// <summary>
		/// Any state other than pilotDown, fuelEmpty and timeIsOwer, such as criticalAltitude, maps
		/// to the pilotDown header.
		/// </summary>
		public static HeaderType GameStateToHeaderType(CoreData.GameState gameState)
		{
			if (gameState == CoreData.GameState.pilotDown)
			{
				return HeaderType.pilotDown;
			}

			if (gameState == CoreData.GameState.fuelEmpty)
			{
				return HeaderType.outOfEnergy;
			}

			if (gameState == CoreData.GameState.timeIsOwer)
			{
				return HeaderType.timeIsUp;
			}

			return HeaderType.pilotDown;
		}

		/// <summary>
		/// Only raises the record: a flightTime of 42.5 over a record of 40 stores 42.5. A run
		/// ending in criticalAltitude never sets a record.
		/// </summary>
		private void saveAirTime()
		{
			if (CoreData.CurrentLevel.flightTime > CoreData.CurrentLevel.recordFlightTime && 
				CoreData.gameState != CoreData.GameState.criticalAltitude)
			{
				CoreData.CurrentLevel.recordFlightTime = CoreData.CurrentLevel.flightTime;
			}
		}

		private void setSplashElement()
		{
			// TotalRaceCount > 1 keeps the share panel hidden after the very first race.
			if (CoreDataOptions.EveryplayVideoRecordingActive && (CoreData.MainData.TotalRaceCount > 1))
			{
				shareVideoContainer.gameObject.SetActive(true);
				setEveryplayButton();
			}
			else
			{
				shareVideoContainer.gameObject.SetActive(false);
			}
		}

		private void setEveryplayButton()
		{
			if (CoreData.CurrentLevel.GamePhoto == null)
			{
				return;
			}

			// The background is half the screen divided by the zoom plus a 10-unit margin: a width
			// of 1280 at zoom 2 gives 1280 * 0.5 / 2 + 10 = 330.
			float xSize = (CameraConfig.ScreenWidth * 0.5f / CameraConfig.CameraZoomFactor) + 10;
			float ySize = (CameraConfig.ScreenHeight * 0.5f / CameraConfig.CameraZoomFactor) + 10;

			GameObject photo_EveryplayVideo = new GameObject("photo_EveryplayVideo");

			// A failure while building the sprite is logged only with the debug flag on; the
			// GameObject is still parented and positioned below.
			try
			{
				tk2dSpriteFromTexture photo = photo_EveryplayVideo.AddComponent<tk2dSpriteFromTexture>();
				photo.Create(new tk2dSpriteCollectionSize(), CoreData.CurrentLevel.GamePhoto, tk2dBaseSprite.Anchor.MiddleCenter);

				if (photo == null)
				{
					return;
				}

				// Tracked so that OnDisable destroys the photo object when the splash closes.
				spritesFromTexture.Add(photo);
			}
			catch (Exception e)
			{
				if (SplashDevMenu.isLogDebugInfo)
				{
					Debug.Log("SplashLevelEnd setEveryplayButton: " + e.Message);
				}
			}

			photo_EveryplayVideo.transform.parent = shareVideoButton.transform;
			photo_EveryplayVideo.transform.localPosition = new Vector3(0, 0, 0);

			shareVideoBackground.dimensions = new Vector2(xSize, ySize);
			photo_EveryplayVideo.layer = shareVideoContainer.gameObject.layer;
			photo_EveryplayVideo.transform.localScale = ScalePresets.ZOOM_0_5 / CameraConfig.CameraZoomFactor;
		}

		private void btnWatchLevelReplaysClick(object sender)
		{
			string post;

			if (CoreData.CurrentLevel == null)
			{
				post = string.Empty;
			}
			else
			{
				post = CoreData.gameMode.GetLevelNameForShareVideo(CoreData.CurrentLevel.levelID);
			}

			// The level name replaces the TEXT placeholder in the replay URL template; with no
			// current level, the placeholder becomes empty.
			Application.OpenURL(URLPresets.EveryplayLevelRequest.Replace(TextPresets.TEXT, post));
			Analytics.Instance.LogEventWatchReplay(splashName.ToString());
		}

		protected override void menuUIItemClick()
		{
			tryClose();
		}

		private void shareVideoBtnClick()
		{
			if (!buttonIsActive)
			{
				return;
			}

			// The int cast truncates the mileage, so 1234.9 is formatted from 1234.
			EveryplaySDK.ShareVideo(CoreData.CurrentLevel.levelID,
									TextFormatter.FormatNumber((int)CoreData.CurrentLevel.mileage) + "m");
		}

		private void restartBtnClick(object sender)
		{
			CoreData.gameMode.TryRestartGame();
			CoreData.gameState = CoreData.GameState.restart;
		}

		private void watchVideoBtnClick(object obj)
		{
			if (!buttonIsActive)
			{
				return;
			}

			SplashManager.Instance.gameObject = gameObject;
			SplashManager.loadAd(6);
		}

		/// <summary>
		/// Raised by the rewarded-success event once adEnable is true. It runs the reward chosen by
		/// the configuration, then hides the ad panel so its button can no longer be reached.
		/// </summary>
		public void onAdRewardedVideoResultSuccess()
		{
			if (configuration.onAdRewardedVideoResultSuccess != null)
			{
				configuration.onAdRewardedVideoResultSuccess();
			}
			adButtonContainer.gameObject.SetActive(false);
			if (SplashDevMenu.isLogDebugInfo)
			{
				Debug.Log("SplashLevelEnded.SplashLevelEnded : RewardedVideo complete");
			}
		}

		/// <summary>
		/// Returns false while the intro sequence still runs; otherwise it notifies the game mode
		/// and closes. The menu item and the Android back button both go through here.
		/// </summary>
		private bool tryClose()
		{
			if (!buttonIsActive)
			{
				return false;
			}

			CoreData.gameMode.SplashLevelEnded_Click();
			CloseSplash();
			return true;
		}

		public override bool AndroindBackButtonPress()
		{
			return tryClose();
		}

		/// <summary>
		/// Resets every optional widget because the splash object is reused; updateView then
		/// re-enables only the parts the current configuration needs.
		/// </summary>
		private void hideAll()
		{
			fadeSlicedSprite.gameObject.SetActive(false);
			lowerCenterAnchor.gameObject.SetActive(false);
			middleLeftAnchorOffset.gameObject.SetActive(false);
			middleRightAnchorOffset.gameObject.SetActive(false);
			adButtonContainer.gameObject.SetActive(false);
			rewardCointainer.gameObject.SetActive(false);
			headerSprite.gameObject.SetActive(false);
			hintText.gameObject.SetActive(false);
			distanceContaner.gameObject.SetActive(false);
			bestDistanceIcon.gameObject.SetActive(false);
			timeContaner.gameObject.SetActive(false);
			deltaTimeText.gameObject.SetActive(false);
			newRecordIcon.gameObject.SetActive(false);
		}

		private void updateView()
		{
			hideAll();

			if (configuration.time < 0)
			{
				resultContainer = distanceContaner;
				distanceText.setText(TextFormatter.FormatNumber(configuration.distance) + "m");
				bestDistanceIcon.gameObject.SetActive(configuration.isDistanceBest);
			}
			else
			{
				resultContainer = timeContaner;
				timeText.setText(TextPresets.Get(TextPresets.TIME_N)
						.Replace(TextPresets.NUM, TextFormatter.FormatTimeForStopwatcher(configuration.time)),
						ColorPresets.NORMAL);

				// A positive delta shows in magenta with '+'. A negative delta counts as a new
				// record: it shows negated after '-' together with the record icon, so -1.5
				// appears as '-' and 1.5. A delta of zero shows nothing.
				if (configuration.deltaTime > 0)
				{
					deltaTimeText.gameObject.SetActive(true);
					deltaTimeText.setText("+" + TextFormatter.FormatTimeForStopwatcher(configuration.deltaTime),
						ColorPresets.MAGENTA);
				}
				else if (configuration.deltaTime < 0)
				{
					newRecordIcon.gameObject.SetActive(true);
					deltaTimeText.gameObject.SetActive(true);
					deltaTimeText.setText("-" + TextFormatter.FormatTimeForStopwatcher(-configuration.deltaTime),
						ColorPresets.LIGHT_GREEN);
				}
			}

			// Coins 150 and xp 20 give '+150' plus the COINS text, a newline and '+20xp'. With
			// both at zero, the text stays empty and showContent skips the reward container.
			string reward = string.Empty;
			if (configuration.coins > 0)
			{
				if (configuration.xp > 0)
				{
					reward = string.Format("+{0}{1}\n+{2}xp",
							TextFormatter.FormatNumber(configuration.coins), TextPresets.COINS,
									TextFormatter.FormatNumber(configuration.xp));
				}
				else
				{
					reward = "+" + TextFormatter.FormatNumber(configuration.coins) + TextPresets.COINS;
				}
			}
			else if (configuration.xp > 0)
			{
				reward = "+" + TextFormatter.FormatNumber(configuration.xp) + "xp";
			}
			rewardText.setText(reward);

			if (configuration.hintText == null)
			{
				hintText.text = string.Empty;
			}
			else
			{
				hintText.text = configuration.hintText;
			}

			if (configuration.enableAdButton)
			{
				adText.setText(configuration.adButtonText);
				adButtonContainer.gameObject.SetActive(true);
				adButtonText.setText(TextPresets.Get(TextPresets.WATCH_VIDEO));
				RC2Utill.PositionIconAndText(adButtonTextIcon, adButtonText.MainMesh, RC2Utill.Anchor.Middle, 0.1f, true, true);
			}

			// The replay button appears only after a failure, and only when the game mode allows
			// it.
			watchLevelReplaysButton.gameObject.SetActive(spashGameState != CoreData.GameState.finish &&
				CoreData.gameMode.SplashLevelEnd_WatchReplayBtn);
		}

		private void appsFlyerSdk()
		{
			// Events fire only when the finish count is exactly 1, 7 or 30; any other count sends
			// nothing.
			switch (CoreData.MainData.CountOfFinishingLevels)
			{
				case 1:
					AppsFlyerSDK.SendEvent(AppsFlyerSDK.EventName.completed_runs_1, string.Empty);
					break;
				case 7:
					AppsFlyerSDK.SendEvent(AppsFlyerSDK.EventName.completed_runs_7, string.Empty);
					break;
				case 30:
					AppsFlyerSDK.SendEvent(AppsFlyerSDK.EventName.completed_runs_30, string.Empty);
					break;
			}

			switch ((Level.LevelName)CoreData.CurrentLevel.levelID)
			{
				case Level.LevelName.Mercury:
					AppsFlyerSDK.SendEvent(AppsFlyerSDK.EventName.completed_mercury, string.Empty);
					break;
				case Level.LevelName.Venus:
					AppsFlyerSDK.SendEvent(AppsFlyerSDK.EventName.completed_venus, string.Empty);
					break;
				case Level.LevelName.Earth:
					AppsFlyerSDK.SendEvent(AppsFlyerSDK.EventName.completed_earth, string.Empty);
					break;
			}
		}

		/// <summary>
		/// Reveals the parts in a fixed order, each waiting for the previous animation: header,
		/// fade, hint, checkpoint countdown, reward, result, ad panel, left panel, lower buttons.
		/// The first yield defers everything to the frame after OnEnable.
		/// </summary>
		private IEnumerator showContent()
		{
			yield return null;
			headerSprite.SetSprite((int)configuration.headerSprite);
			Transform headerSpriteTransform = headerSprite.transform;
			Vector3 oldLocalPosition = headerSpriteTransform.localPosition;
			// The header starts at -ScreenHeightPerUnits / 2 at half scale and grows to 1.5 over
			// 0.1 s. It then settles to 1 over 0.2 s and moves back to its layout position over
			// 0.3 s while the fade runs, because DOLocalMove is not awaited.
			headerSpriteTransform.localPosition = new Vector3(oldLocalPosition.x, -CameraConfig.ScreenHeightPerUnits / 2, oldLocalPosition.z);
			headerSpriteTransform.localScale = ScalePresets.ZOOM_0_5;
			headerSpriteTransform.gameObject.SetActive(true);
			headerSpriteTransform.DOScale(1.5f, 0.1f).SetEase(Ease.Linear);
			yield return new WaitForSeconds(0.1f);

			headerSpriteTransform.DOScale(1f, 0.2f).SetEase(Ease.Linear);
			yield return new WaitForSeconds(0.2f);
			headerSpriteTransform.DOLocalMove(oldLocalPosition, 0.3f).SetEase(Ease.Linear);

			yield return AnimationPresets.ShowWithFade(fadeSlicedSprite, 0.3f);

			if (!hintText.text.Equals(string.Empty))
			{
				yield return AnimationPresets.ShowWithFade(hintText, 0.2f);
			}

			// The checkpoint countdown plays only after a failure in which a checkpoint was taken.
			if (spashGameState != CoreData.GameState.finish && CheckPoint.LastTakenCheckpoint != null)
			{
				yield return AnimationPresets.ShowWithZoom(checkpointLevelEnd.transform);
				yield return checkpointLevelEnd.CountdownAnimation();
				yield return AnimationPresets.HideWithZoom(checkpointLevelEnd.transform);
			}

			if (!rewardText.text.Equals(string.Empty))
			{
				yield return AnimationPresets.ShowWithZoom(rewardCointainer);
			}

			if (resultContainer == null)
			{
				Debug.LogWarning("SplashLevelEnded.showContent (951654) : "
									+ "name:" + name + " gameMode.Id:" + CoreData.gameMode.Id);
			}
			else
			{
				yield return AnimationPresets.ShowWithZoom(resultContainer);
			}

			if (configuration.enableAdButton)
			{
				yield return AnimationPresets.ShowMoveX(middleRightAnchorOffset, 8);
			}

			yield return AnimationPresets.ShowMoveX(middleLeftAnchorOffset, -8);
			// The ad handlers subscribe only here, after the ad panel has slid in.
			adEnable = true;

			yield return AnimationPresets.ShowWithZoom(lowerCenterAnchor);
			EveryplaySDK.PauseRecording();
			// Set last, so clicks, sharing and the back button stay ignored until the whole
			// sequence has played.
			buttonIsActive = true;
		}

		/// <summary>
		/// Each value is passed to headerSprite.SetSprite as the sprite id, so the values must
		/// match entries in that sprite's collection.
		/// </summary>
		public enum HeaderType
		{
			pilotDown = 72,
			outOfEnergy = 73,
			timeIsUp = 69,
			levelComplete = 178,
			challengeComplete = 6
		}
	}
}
