// Stand-in for the Helpshift support SDK: keeps the install keys and meta data; the support
// screens cannot open off-device, so showing them logs a line.
using System.Collections.Generic;
using UnityEngine;

namespace Helpshift
{
    public class HelpshiftSdk
    {
        private static readonly HelpshiftSdk instance = new HelpshiftSdk();
        private readonly Dictionary<string, object> metaData = new Dictionary<string, object>();
        private string apiKey;
        private string domain;
        private string appId;

        public static HelpshiftSdk getInstance()
        {
            return instance;
        }

        public void install(string apiKey, string domain, string appId)
        {
            this.apiKey = apiKey;
            this.domain = domain;
            this.appId = appId;
            Debug.Log("Helpshift: installed for " + domain + " (off-device)");
        }

        public void updateMetaData(Dictionary<string, object> values)
        {
            foreach (KeyValuePair<string, object> pair in values)
            {
                metaData[pair.Key] = pair.Value;
            }
        }

        public void showConversation(Dictionary<string, object> config)
        {
            Debug.Log("Helpshift: showConversation (not available off-device)");
        }

        public void showFAQs()
        {
            Debug.Log("Helpshift: showFAQs (not available off-device)");
        }

        public void onApplicationQuit()
        {
        }
    }
}
