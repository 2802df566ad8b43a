/*
 * Receives deep-link URLs and treats the first path segment after the scheme as a command. For
 * "coupon" it passes the next segment to CouponsManager through a coroutine that waits until the
 * manager exists.
 */
using UnityEngine;
using System.Collections;
using RC.UI;

namespace RC
{
    /// <summary>
    /// Class for handling deep linking.
    /// Creates in editor for testing purpose.
    /// </summary>
    public class DeepLinkingHandler : MonoBehaviour
    {
        private const string protocol = "rovercraft://";

        public void DidGotUrl (string url)
        {
            // A mismatch is only logged; the prefix length is still cut off below and parsing
            // continues.
            if (!url.StartsWith(protocol))
            {
                Debug.LogError(string.Format("DeepLinkingHandler.DidGotUrl : Url {0} is not valid", url));
            }

            string[] urlParts = url.Substring(protocol.Length).Split(new char[]{'/'});

            if (SplashDevMenu.isLogDebugInfo) Debug.Log("DeepLinkingHandler.DidGotUrl : urlParts[0]: " + urlParts[0]);

            switch (urlParts[0])
            {
                case "coupon":
                    StartCoroutine(sendMessageToCouponsManager(urlParts[1]));
                break;
                default:
                    Debug.LogWarning(string.Format("DeepLinkingHandler.DidGotUrl : Got unknows start parametrs for deeplinking {0}", urlParts[0]));
                break;
            }
        }

        IEnumerator sendMessageToCouponsManager (string couponID)
        {
            // Polls once per frame, so a link that arrives before CouponsManager.Init has run is
            // held until the instance appears instead of being dropped.
            while (CouponsManager.Instance == null)
            {
                if (SplashDevMenu.isLogDebugInfo) Debug.Log("DeepLinkingHandler.sendMessageToCouponsManager(70484b-0) : (couponID:" + couponID + ") CouponsManager.Instance == null");
                yield return null;
            }

            // A null or empty ID ends the coroutine without activating anything, apart from the
            // optional debug log.
            if (couponID == null)
            {
                if (SplashDevMenu.isLogDebugInfo) Debug.Log("DeepLinkingHandler.sendMessageToCouponsManager(70484b-1) : (couponID:" + couponID + ") couponID == null");
                yield break;
            }

            if (couponID.Length == 0)
            {
                if (SplashDevMenu.isLogDebugInfo) Debug.Log("DeepLinkingHandler.sendMessageToCouponsManager(70484b-2) : (couponID:" + couponID + ") couponID.Length == 0");
                yield break;
            }

            // Drops any query part: "ABC?src=x" becomes "ABC", while "?src=x" becomes empty and is
            // rejected by the length check below.
            couponID = couponID.Split('?')[0];

            if (couponID == null)
            {
                if (SplashDevMenu.isLogDebugInfo) Debug.Log("DeepLinkingHandler.sendMessageToCouponsManager(70484b-3) : (couponID:" + couponID + ") couponID == null");
                yield break;
            }

            if (couponID.Length == 0)
            {
                if (SplashDevMenu.isLogDebugInfo) Debug.Log("DeepLinkingHandler.sendMessageToCouponsManager(70484b-4) : (couponID:" + couponID + ") couponID.Length == 0");
                yield break;
            }

            if (SplashDevMenu.isLogDebugInfo) Debug.Log("DeepLinkingHandler.sendMessageToCouponsManager(70484b-5) : (couponID:" + couponID + ") OK");
            CouponsManager.Instance.ActivateCoupon(couponID);

            yield break;
        }
    }
}
