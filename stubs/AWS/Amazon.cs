// Stand-in for the AWS SDK for Unity, core namespace Amazon: regions, the HTTP client setting and
// the UnityInitializer component the SDK attaches to a GameObject.
using UnityEngine;

namespace Amazon
{
    public class RegionEndpoint
    {
        public static readonly RegionEndpoint USEast1 = new RegionEndpoint("us-east-1");

        private RegionEndpoint(string systemName)
        {
            SystemName = systemName;
        }

        internal string SystemName { get; private set; }

        public override string ToString()
        {
            return SystemName;
        }
    }

    public static class AWSConfigs
    {
        public enum HttpClientOption
        {
            UnityWebRequest
        }

        public static HttpClientOption HttpClient { get; set; }
    }

    public class UnityInitializer : MonoBehaviour
    {
        private static UnityInitializer instance;

        public static UnityInitializer Instance
        {
            get { return instance; }
        }

        public static void AttachToGameObject(GameObject gameObject)
        {
            if (instance == null)
            {
                instance = gameObject.AddComponent<UnityInitializer>();
            }
        }
    }
}
