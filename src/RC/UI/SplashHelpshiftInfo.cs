using UnityEngine;
using System;

namespace RC.UI
{
    /// <summary>
    /// Splash info about Helpshift contacts.
    /// </summary>
	/// 
	/// <seealso cref="RC.UI.SplashBase" />
    public class SplashHelpshiftInfo : SplashBase
    {
		/// <summary>
		/// Close this splash.
		/// </summary>
        [SerializeField]
        private SimpleBtn btnOK;

        /// <summary>
        /// Raises the enable event.
        /// </summary>
        protected override void OnEnable()
        {
            // The handler is bound per enable and unbound on disable, so it never runs twice.
            btnOK.OnButtonClick += clickOkBtnAction;
        }

        /// <summary>
        /// Raises the disable event.
        /// </summary>
        protected override void OnDisable()
        {
            btnOK.OnButtonClick -= clickOkBtnAction;
        }

        /// <summary>
        /// Closes this splash.
        /// </summary>
        /// <param name="sender">Sender.</param>
        private void clickOkBtnAction(System.Object sender)
        {
            CloseSplash();
        }
    }
}
