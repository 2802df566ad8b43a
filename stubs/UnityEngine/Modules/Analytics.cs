// Stand-in for UnityEngine.Analytics: events are only recorded (and logged), nothing is sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        // Test-facing: the events recorded so far, as "name {key=value, ...}".
        public static readonly List<string> Recorded = new List<string>();

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? "" : string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
            Record(customEventName + " {" + data + "}");
        }

        public static void Transaction(string productId, decimal amount, string currency)
        {
            Record("Transaction {" + productId + ", " + amount + " " + currency + "}");
        }

        static void Record(string entry)
        {
            Recorded.Add(entry);
            Debug.Log("Analytics: " + entry);
        }
    }
}
