using System.Collections.Generic;

namespace RC
{
    /// <summary>
    /// Helpers over MiniJSON, whose values are string, long, double, bool,
    /// Dictionary&lt;string, object&gt;, List&lt;object&gt; or null.
    /// </summary>
    public static class JSONExtention
    {
        // The last text parsed by GetValueJsonDataByKey; a packet reads many keys of one text.
        private static string lastJson;
        private static Dictionary<string, object> lastDict;

        /// <summary>
        /// Value of a top-level key, or null when the key is missing or the text is not a JSON
        /// object.
        /// </summary>
        public static object GetValueJsonDataByKey(ref string json, string key)
        {
            if (json == null || key == null)
            {
                return null;
            }
            if (!ReferenceEquals(json, lastJson))
            {
                lastDict = convertJSonToDict(json);
                lastJson = json;
            }
            object value;
            return lastDict != null && lastDict.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// The JSON object as a dictionary; null when the text is not a JSON object.
        /// </summary>
        public static Dictionary<string, object> convertJSonToDict(string json)
        {
            return MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
        }
    }
}
