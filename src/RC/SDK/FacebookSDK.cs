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
        /// Every member here is empty. Init, SendPurchaseEvent and the private callbacks do
        /// nothing, so no purchase is reported to Facebook through this class.
        /// </summary>
        public FacebookSDK() : base() { ; }
        //*------------------------------------------------------------*//
        [SerializeField]
        private FacebookSDKManager facebookSDKManager;

        private static bool facebookWasLoaded = false;
        //*------------------------------------------------------------*//

        public override void Init()
        {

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
