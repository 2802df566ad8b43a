/*
 * Shows the in-game pause screen with resume, main menu and restart buttons and two promo banners.
 * Enabling it requests a session-break ad, switches loot off and hides three scene objects found
 * by path. Disabling it switches loot back on and removes the handlers. Each button writes the
 * next CoreData.gameState before calling CloseSplash, and main menu and restart first settle the
 * run through the game mode. Banner clicks open store links after a short realtime delay.
 */
using UnityEngine;
using System.Collections;

namespace RC.UI {
	public class SplashPause : SplashBase {

		private enum Crosspromo {
			DeadAhead = 0,
			DeadAheadWarfare = 2,
		}

		[SerializeField]
		SimpleBtn btnResume;

		[SerializeField]
		SimpleBtn btnMainMenu;

		[SerializeField]
		SimpleBtn btnRestart;

        [SerializeField]
        tk2dUIItem topBanner;

        [SerializeField]
        tk2dUIItem bottomBanner;
        

        [SerializeField]
        tk2dSprite bottomBannerSprite;

		[SerializeField]
		ShadowTextMesh headLabelTextMesh;

		private GameObject[] hiddenParts;


		protected override void Awake () {
			base.Awake ();
			gameObject.SetActive (false);
			// Awake runs once per object, so each button gets the device offset only once.
			btnResume.transform.localPosition += CameraConfig.GetDeviceOffset;
			btnMainMenu.transform.localPosition += CameraConfig.GetDeviceOffset;
			btnRestart.transform.localPosition += CameraConfig.GetDeviceOffset;

		}

		protected override void OnEnable () {
            // The ad is requested before base.OnEnable runs.
            SplashManager.loadAd(AdsManager.AdType.sessionBreakAd);
			base.OnEnable ();


			BaseLoot.EnableLoot = false;

			bottomBannerSprite.SetSprite (2);

			headLabelTextMesh.setText (TextPresets.Get (TextPresets.SPLASH_PAUSE_OUR_GAMES));

			btnResume.OnButtonClick += resumeBtnClick;
			btnMainMenu.OnButtonClick += mainMenuBtnClick;
			btnRestart.OnButtonClick += restartBtnClick;
			this.topBanner.OnClick += this.topDelayClick;
			this.bottomBanner.OnClick += this.botDelayClick;
			// The objects are found on the first enable and cached, and every later enable hides
			// the same objects again.
			if (hiddenParts == null) {
				hiddenParts = new GameObject[] {
					GameObject.Find ("Splash_Pause/Background60/Background30"),
					GameObject.Find ("Splash_Pause/Content/Anchor (MiddleCenter)"),
					GameObject.Find ("Splash_Pause/Content/Anchor (UpperCenter)")
				};
			}
			foreach (GameObject part in hiddenParts) {
				part.SetActive (false);
			}
		}

		protected override void OnDisable () {
			base.OnDisable ();

			BaseLoot.EnableLoot = true;



			btnResume.OnButtonClick -= resumeBtnClick;
			btnMainMenu.OnButtonClick -= mainMenuBtnClick;
			btnRestart.OnButtonClick -= restartBtnClick;
			this.topBanner.OnClick -= this.topDelayClick;
			this.bottomBanner.OnClick -= this.botDelayClick;
		}

		/// <summary>
		/// The back button behaves exactly like Resume.
		/// </summary>
		public override bool AndroindBackButtonPress () {
			resumeBtnClick (null);

			return true;
		}

        private void resumeBtnClick(System.Object sender) {
			CoreData.gameState = CoreData.GameState.gameRuning;
			CloseSplash();
		}

		private void mainMenuBtnClick(System.Object sender) {
			// Experience and the game mode's close reaction run before gameState is reassigned and
			// the splash is closed.
			specialCloseReaction();
			CoreData.gameState = CoreData.GameState.mainMenu;
			CloseSplash();
		}

		private void restartBtnClick(System.Object sender) {
			specialCloseReaction();
			CoreData.gameState = CoreData.GameState.restart;
			CloseSplash();
		}

        private void topDelayClick() {
            this.StartCoroutine(this.openUrlWithDelay(clickOnTopBanner));
        }

        private void botDelayClick() {
            this.StartCoroutine(this.openUrlWithDelay(clickOnBottomBanner));
        }

        private void clickOnTopBanner(){
            Application.OpenURL(URLPresets.GooglePlay_ParkingMania);
        }

        private void clickOnBottomBanner(){
            Application.OpenURL(URLPresets.GooglePlay_DeadAhead);
        }

        private IEnumerator openUrlWithDelay(System.Action click) {
            // WaitForSecondsRealtime is not affected by Time.timeScale, so the delay still ends
            // while time is scaled to zero.
            yield return new WaitForSecondsRealtime(0.1f);
            click.Invoke();
        }

		private void specialCloseReaction () {
			CoreData.gameMode.AddExperienceByLevel();
			CoreData.gameMode.SplashPause_SpecialCloseReaction();
		}
	}
}
