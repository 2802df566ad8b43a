// Stand-in for UnityEngine.PlayerPrefs: a string-keyed store of ints, floats and strings, written
// through to <Engine.DataPath>/PlayerPrefs.json on every change so a restart sees every value.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly object gate = new object();
        private static Dictionary<string, object> values;
        private static string loadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Engine.DataPath, "PlayerPrefs.json"); }
        }

        // Loads on first use, and again whenever Engine.DataPath points elsewhere.
        private static Dictionary<string, object> Values
        {
            get
            {
                string file = FilePath;
                if (values == null || loadedFrom != file)
                {
                    values = new Dictionary<string, object>();
                    loadedFrom = file;
                    if (File.Exists(file))
                    {
                        foreach (KeyValuePair<string, JToken> p in JObject.Parse(File.ReadAllText(file)))
                        {
                            values[p.Key] = p.Value.Type == JTokenType.Integer ? (object)p.Value.Value<int>()
                                : p.Value.Type == JTokenType.Float ? (object)p.Value.Value<float>()
                                : p.Value.Value<string>();
                        }
                    }
                }
                return values;
            }
        }

        internal static void Reload()
        {
            lock (gate)
            {
                values = null;
            }
        }

        private static void Set(string key, object value)
        {
            lock (gate)
            {
                Values[key] = value;
                Write();
            }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            lock (gate)
            {
                return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
            }
        }

        private static void Write()
        {
            string tmp = FilePath + ".tmp";
            File.WriteAllText(tmp, JsonConvert.SerializeObject(values, Formatting.Indented));
            File.Move(tmp, FilePath, true);
        }

        public static bool HasKey(string key)
        {
            lock (gate)
            {
                return Values.ContainsKey(key);
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? "");
        }

        public static void DeleteKey(string key)
        {
            lock (gate)
            {
                if (Values.Remove(key))
                {
                    Write();
                }
            }
        }

        /// <summary>
        /// Empty here because every Set and DeleteKey already writes the file. In Unity, Save is
        /// the call that writes changed prefs to disk.
        /// </summary>
        public static void Save()
        {
        }
    }
}
