/*
 * Shows a dialog asking whether to withdraw privacy consent. Button listeners and localized texts
 * are set each time it is enabled and the listeners are removed when it is disabled. Start hides
 * it after base setup, so it waits until something activates it. Yes clears the stored consent key
 * and reloads scene 0, so startup runs again; No stores the key as 1 and just closes.
 */
using System;
using RC.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

namespace RC
{
    public class SplashWithdrawConsent : SplashBase
    {
        [SerializeField]
        private ShadowTextMesh titleText;
        [SerializeField]
        private tk2dTextMesh infoText1;
        [SerializeField]
        private tk2dTextMesh infoText2;
        [SerializeField]
        private tk2dTextMesh infoText3;
        [SerializeField]
        private SimpleBtn yesBtn;
        [SerializeField]
        private SimpleBtn noBtn;
        [SerializeField]
        private SimpleBtn policyBtn;
        protected override void OnEnable()
        {
            policyBtn.OnButtonClick += PolicyBtnClick;
            yesBtn.OnButtonClick += YesBtnClick;
            noBtn.OnButtonClick += NoBtnClick;

            policyBtn.SetText(TextPresets.Get(TextPresets.POLICY_TEXT), 0.65f);
            yesBtn.SetText(TextPresets.Get(TextPresets.YES), 0.65f);
            noBtn.SetText(TextPresets.Get(TextPresets.NO), 0.65f);
            titleText.setText(TextPresets.Get(TextPresets.Withdraw_consent));
            infoText1.text = TextPresets.Get(TextPresets.Please_note_that);
            infoText2.text = TextPresets.Get(TextPresets.You_have_currently_given);
            infoText3.text = TextPresets.Get(TextPresets.Are_you_sure);
        }

        protected override void Start()
        {
            base.Start();
            gameObject.SetActive(false);
        }

        protected override void OnDisable()
        {
            policyBtn.OnButtonClick -= PolicyBtnClick;
            yesBtn.OnButtonClick -= YesBtnClick;
            noBtn.OnButtonClick -= NoBtnClick;
        }

        private static void PolicyBtnClick(object sender)
        {
            Application.OpenURL(URLPresets.PrivacyFullText);
        }

        private void YesBtnClick(object sender)
        {
            // The key is deleted, not set to 0, so a later lookup with a default or a HasKey check
            // sees no stored answer. The dialog is hidden before the reload starts.
            PlayerPrefs.DeleteKey("PrivacyPolicy");
            gameObject.SetActive(false);
            SceneManager.LoadScene(0);
        }

        private void NoBtnClick(object sender)
        {
            // Convert.ToInt32(true) stores 1, recording that consent stays given.
            PlayerPrefs.SetInt("PrivacyPolicy", Convert.ToInt32(true));
            gameObject.SetActive(false);
        }
    }
}
