using UnityEngine;

namespace RC.UI
{
    /// <summary>
    /// Contacts with helpshift.
    /// </summary>
	/// 
	/// <seealso cref="RC.UI.SplashBase" />
    public class SplashHelp : SplashBase
    {
		/// <summary>
		/// Show FAQ, close this splash.
		/// </summary>
        [SerializeField]
        private SimpleBtn btnFaq;

		/// <summary>
		///  Start conversation with operator of helshift, close this splash.
		/// </summary>
        [SerializeField]
        private SimpleBtn btnHelpshift;

		/// <summary>
        /// Close this splash.
        /// </summary>
        [SerializeField]
        private SimpleBtn btnClose;

        /// <summary>
        /// Awakes this instance.
        /// </summary>
        protected override void Awake()
        {
            // The splash starts hidden after base initialisation and is shown only when it is
            // opened.
            base.Awake();

            gameObject.SetActive(false);
        }	

        /// <summary>
        /// Raises the enable event.
        /// </summary>
        protected override void OnEnable()
        {
            btnFaq.OnButtonClick += onFaqBtnClick;
            btnHelpshift.OnButtonClick += onBtnHelpshiftClick;
            btnClose.OnButtonClick += tnCloseClick;
        }

        /// <summary>
        /// Raises the disable event.
        /// </summary>
        protected override void OnDisable()
        {
            btnFaq.OnButtonClick -= onFaqBtnClick;
            btnHelpshift.OnButtonClick -= onBtnHelpshiftClick;
            btnClose.OnButtonClick -= tnCloseClick;
        }

        /// <summary>
        /// Shows FAQ of Helpshift. 
        /// </summary>
        /// <param name="sender">Sender.</param>
        private void onFaqBtnClick(System.Object sender)
        {
            // The splash is closed first so the Helpshift view does not open on top of it.
            CloseSplash();
            RC.SDK.HelpshiftSDK.ShowFAQ();
        }
		
        /// <summary>
        /// Starts a conversation with GCS (Guest Service Center operator) through Helpshift SDK;.
        /// </summary>
        /// <param name="sender">Sender.</param>
        private void onBtnHelpshiftClick(System.Object sender)
        {
            // The splash closes first, then the Helpshift conversation opens.
            CloseSplash();
            RC.SDK.HelpshiftSDK.ShowConversation();
        }

        /// <summary>
        /// Closes this splash.
        /// </summary>
        /// <param name="sender">Sender.</param>
        private void tnCloseClick(System.Object sender)
        {
            CloseSplash();
        }
    }
}
