// Stand-in for the game's server addresses: maps each host the code names to a local replacement,
// so that no run or test contacts an address written in the code.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Stubs.Servers
{
    public static class ServerSettings
    {
        // Every host the code sends requests to (the NTP host is a serialized field set by the scene builder).
        public static readonly string[] Hosts =
        {
            "config.example", "iap-config.example", "s3.amazonaws.com", "rc-sync.example",
            "sync.game.example", "coupons.example", "v.example", "firehose.us-east-1.amazonaws.com"
        };

        // host -> base URL; a request to https://host/path?query goes to base + /path?query.
        static readonly Dictionary<string, string> map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        static readonly object gate = new object();

        // At start the map is read from the file named by STUBS_SERVERS, else <app dir>/servers.json, if present.
        static ServerSettings()
        {
            string path = Environment.GetEnvironmentVariable("STUBS_SERVERS");
            if (string.IsNullOrEmpty(path))
            {
                path = Path.Combine(AppContext.BaseDirectory, "servers.json");
            }
            if (File.Exists(path))
            {
                Load(path);
            }
        }

        // Reads a JSON object {"host": "base URL", ...} and adds it to the map.
        public static void Load(string path)
        {
            var entries = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path));
            foreach (var entry in entries)
            {
                Set(entry.Key, entry.Value);
            }
        }

        public static void Set(string host, string baseUrl)
        {
            lock (gate)
            {
                if (baseUrl == null)
                {
                    map.Remove(host);
                }
                else
                {
                    map[host] = baseUrl.TrimEnd('/');
                }
            }
        }

        // URLs of hosts with no mapping pass unchanged.
        public static string Rewrite(string url)
        {
            Uri uri;
            if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri) || string.IsNullOrEmpty(uri.Host))
            {
                return url;
            }
            string baseUrl;
            lock (gate)
            {
                if (!map.TryGetValue(uri.Host, out baseUrl))
                {
                    return url;
                }
            }
            return baseUrl + uri.PathAndQuery;
        }
    }
}
