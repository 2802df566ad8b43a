using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace RC
{
    /// <summary>
    /// Tamper check records: for each protected PlayerPrefs key a salted hash of its value is kept
    /// under a second key. A value edited by hand no longer matches its record.
    /// </summary>
    public static class CoreDataProtection
    {
        private const string CHECK_KEY_PREFIX = "chk_";
        private const string SALT = "rc#core$data";

        public static void WriteCheckData(string key, string value)
        {
            PlayerPrefs.SetString(CHECK_KEY_PREFIX + key, makeRecord(key, value));
        }

        /// <summary>
        /// A key that was never saved has no record and passes, so first launches load defaults.
        /// A saved value whose record is missing or different fails.
        /// </summary>
        public static bool CheckData(string key, string value)
        {
            if (!PlayerPrefs.HasKey(CHECK_KEY_PREFIX + key))
            {
                return !PlayerPrefs.HasKey(key);
            }
            return PlayerPrefs.GetString(CHECK_KEY_PREFIX + key) == makeRecord(key, value);
        }

        public static void DeleteCheckData(string key)
        {
            PlayerPrefs.DeleteKey(CHECK_KEY_PREFIX + key);
        }

        /// <summary>
        /// FNV-1a over salt, a and b. Unlike string.GetHashCode it is the same in every process.
        /// </summary>
        public static int CalculateHash(string a, string b)
        {
            uint hash = 2166136261;
            foreach (char c in SALT + a + "|" + b)
            {
                hash = (hash ^ c) * 16777619;
            }
            return unchecked((int)hash);
        }

        private static string makeRecord(string key, string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(SALT + key + "=" + value);
            using (MD5 md5 = MD5.Create())
            {
                return Convert.ToBase64String(md5.ComputeHash(bytes));
            }
        }
    }
}
