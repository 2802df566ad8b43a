/*
 * Shows a privacy-consent screen whose OK button only lets the player past once the accept toggle
 * is on. On enable it wires the button handlers, fills in the localized texts and restores the
 * toggle from the PrivacyPolicy player pref, stored as 0 or 1 with 0 as the default.
 * AcceptButtonClick keeps the toggle caption and OK sprite in step with the toggle. OK saves 1,
 * hides the screen and then raises the static OKPolicyBtnClick.
 */
using UnityEngine;
using System;

namespace RC {
	public class SplashPrivacy : UI.SplashBase {

		/// <summary>
		/// Sprite ids assigned to the OK button's btnFirstSpriteID, giving it one look while the
		/// toggle is off and another while it is on.
		/// </summary>
		private enum okBtnState {
			locked = 30,
			unlocked = 29,
		}

		[SerializeField]
		ShadowTextMesh titleText;

		[SerializeField]
		tk2dTextMesh infoText1;

		[SerializeField]
		tk2dTextMesh infoText2;
        
		[SerializeField]
		UI.SimpleBtn okBtn;

		[SerializeField]
		UI.SimpleBtn policyBtn;

		[SerializeField]
		UI.BtnOnOff acceptButton;

		/// <summary>
		/// Starts as an empty delegate, so OkBtnClick can invoke it without a null check while
		/// nothing has subscribed.
		/// </summary>
		public static Action OKPolicyBtnClick = delegate { };


		/// <summary>
		/// Empty override, so the base class Awake logic does not run for this screen.
		/// </summary>
		protected override void Awake() {}

		protected override void OnEnable() {
			if(UI.SplashDevMenu.isLogDebugInfo) {
				Debug.Log("SplashPrivacy.OnEnable");
			}

			this.okBtn.OnButtonClick += OkBtnClick;
			this.policyBtn.OnButtonClick += PolicyBtnClick;
			this.acceptButton.OnStateChanged += AcceptButtonClick;

			if(UI.SplashDevMenu.isLogDebugInfo) {
				Debug.Log("SplashPrivacy.OnEnable localization btn");
			}
			this.okBtn.SetText(TextPresets.Get(TextPresets.OK), 0.65f);
			this.policyBtn.SetText(TextPresets.Get(TextPresets.POLICY_TEXT), 0.65f);

			if(UI.SplashDevMenu.isLogDebugInfo) {
				Debug.Log("SplashPrivacy.OnEnable localization info");
			}
			this.titleText.setText(TextPresets.Get(TextPresets.Privacy_Policy));
			this.infoText1.text = TextPresets.Get(TextPresets.I_hereby_consent);
			this.infoText2.text = TextPresets.Get(TextPresets.By_checking_off);

			if(UI.SplashDevMenu.isLogDebugInfo) {
				Debug.Log("SplashPrivacy.OnEnable btn state");
			}
			// A missing pref reads as 0, so a first launch starts with the toggle off and the OK
			// button locked.
			this.acceptButton.stateOn = Convert.ToBoolean(PlayerPrefs.GetInt("PrivacyPolicy", Convert.ToInt32(false)));

			if(this.acceptButton.stateOn) {
				this.acceptButton.btnTextMesh.text = TextPresets.Get(TextPresets.Accepted);
				this.okBtn.btnFirstSpriteID = (int)okBtnState.unlocked;
			} else {
				this.acceptButton.btnTextMesh.text = TextPresets.Get(TextPresets.I_Accept);
				this.okBtn.btnFirstSpriteID = (int)okBtnState.locked;
			}
		}

		protected override void Start() {
			if(UI.SplashDevMenu.isLogDebugInfo) {
				Debug.Log("SplashPrivacy.Start");
			}
		}

		protected override void OnDisable() {
			if(UI.SplashDevMenu.isLogDebugInfo) {
				Debug.Log("SplashPrivacy.Disable");
			}
			this.okBtn.OnButtonClick -= OkBtnClick;
			this.policyBtn.OnButtonClick -= PolicyBtnClick;
			this.acceptButton.OnStateChanged -= AcceptButtonClick;
		}

		private void OkBtnClick(object sender) {
			if(UI.SplashDevMenu.isLogDebugInfo) {
				Debug.Log("SplashPrivacy.OkBtnClick");
			}
			// Consent is saved only here, since toggling alone never writes the pref, and OK does
			// nothing while the toggle is off.
			if(this.acceptButton.stateOn) {
				PlayerPrefs.SetInt("PrivacyPolicy", Convert.ToInt32(true));
				// Deactivating runs OnDisable first, which unsubscribes these handlers before the
				// listeners of OKPolicyBtnClick react.
				gameObject.SetActive(false);
				OKPolicyBtnClick();
			}
		}
		private void PolicyBtnClick(object sender) {
			if(UI.SplashDevMenu.isLogDebugInfo) {
				Debug.Log("SplashPrivacy.PolicyBtnClick");
			}
            Application.OpenURL(URLPresets.PrivacyFullText);
		}
		private void AcceptButtonClick(bool state) {
			if(UI.SplashDevMenu.isLogDebugInfo) {
				Debug.Log("SplashPrivacy.AcceptButtonClick " + state);
			}
			// Reads the toggle's stateOn rather than the state argument, and applies the same
			// caption and sprite choice as the restore step in OnEnable.
			if(this.acceptButton.stateOn) {
				this.acceptButton.btnTextMesh.text = TextPresets.Get(TextPresets.Accepted);
				this.okBtn.btnFirstSpriteID = (int)okBtnState.unlocked;
			} else {
				this.acceptButton.btnTextMesh.text = TextPresets.Get(TextPresets.I_Accept);
				this.okBtn.btnFirstSpriteID = (int)okBtnState.locked;
			}
		}
	}
}
