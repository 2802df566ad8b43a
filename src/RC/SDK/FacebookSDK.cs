using UnityEngine;
using UnityEngine.Purchasing;
using Facebook.Unity;
using RC.UI;

namespace RC.SDK
{
    //*------------------------------------------------------------*//

    public class FacebookSDK : BaseSDK
    {
        /// <summary>
        /// Init starts FacebookSDKManager. SendPurchaseEvent and the private callbacks are empty:
        /// the manager has no member to hand them on to, so no purchase is reported to Facebook.
        /// </summary>
        public FacebookSDK() : base() { ; }
        //*------------------------------------------------------------*//
        [SerializeField]
        private FacebookSDKManager facebookSDKManager;

        private static bool facebookWasLoaded = false;
        //*------------------------------------------------------------*//

        public override void Init()
        {
            if (!WasInit && facebookSDKManager != null && !FacebookSDKManager.WasInit)
            {
                FacebookSDKManager.Init(facebookSDKManager);
                WasInit = true;
            }
        }
        //*------------------------------------------------------------*//

        public static void SendPurchaseEvent(float logPurchase, string currency)
        {

        }
        //*------------------------------------------------------------*//

        private void setInit()
        {

        }
        //*------------------------------------------------------------*//

        private void onHideUnity(bool isGameShown)
        {

        }
    }
}
