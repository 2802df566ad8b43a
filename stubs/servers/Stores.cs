// Stand-in for the game servers' storage: ranked boards, synced profiles and received analytics records.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Stubs.Servers
{
    public class BoardEntry
    {
        public string Id;
        public string Name;
        public long Result;
        // Seconds to finish; negative for a distance-only result.
        public double Time = -1;
        public string Rover;

        public JObject ToJson(int position)
        {
            var o = new JObject { ["name"] = Name, ["result"] = Result, ["time"] = Time };
            if (Rover != null)
            {
                o["rover"] = Rover;
            }
            if (position > 0)
            {
                o["position"] = position;
            }
            return o;
        }
    }

    // Keeps each player's best result and answers the ranked board.
    public class Leaderboard
    {
        public readonly Dictionary<string, BoardEntry> Best = new Dictionary<string, BoardEntry>();

        // Timed results rank first, fastest first; then distance-only results, farthest first.
        static int Compare(BoardEntry a, BoardEntry b)
        {
            bool ta = a.Time >= 0, tb = b.Time >= 0;
            if (ta != tb)
            {
                return ta ? -1 : 1;
            }
            return ta ? a.Time.CompareTo(b.Time) : b.Result.CompareTo(a.Result);
        }

        public void Submit(BoardEntry entry)
        {
            BoardEntry old;
            if (!Best.TryGetValue(entry.Id, out old) || Compare(entry, old) < 0)
            {
                Best[entry.Id] = entry;
            }
            else
            {
                old.Name = entry.Name;
            }
        }

        public List<BoardEntry> Ranked()
        {
            var list = Best.Values.ToList();
            list.Sort((a, b) =>
            {
                int c = Compare(a, b);
                return c != 0 ? c : string.CompareOrdinal(a.Id, b.Id);
            });
            return list;
        }

        // {"top":[...], "position_my":{position,...}, "position_down": place-1, "position_up": place+1}
        public JObject Answer(string id, int top = 10)
        {
            var ranked = Ranked();
            var o = new JObject { ["top"] = new JArray(ranked.Take(top).Select(e => e.ToJson(0))) };
            int i = id == null ? -1 : ranked.FindIndex(e => e.Id == id);
            if (i >= 0)
            {
                o["position_my"] = ranked[i].ToJson(i + 1);
                if (i > 0)
                {
                    o["position_down"] = ranked[i - 1].ToJson(0);
                }
                if (i + 1 < ranked.Count)
                {
                    o["position_up"] = ranked[i + 1].ToJson(0);
                }
            }
            return o;
        }
    }

    // The last profile a user's devices sent, with the sync id the server gave it.
    public class ProfileRecord
    {
        public string UserId;
        public string DeviceId;
        public ulong SyncId;
        public string SyncData;
        public string Profile;

        // Key prefixes of the profile say how two copies combine: repmax_/acc_ keep the larger
        // number, repold_ keeps the stored value, set_ unites lists, nested objects merge key by key;
        // anything else takes the newly posted value.
        public static JToken Merge(JToken stored, JToken posted, string key = "")
        {
            if (stored == null || stored.Type == JTokenType.Null)
            {
                return posted;
            }
            if (posted == null || posted.Type == JTokenType.Null || key.StartsWith("repold_"))
            {
                return stored;
            }
            if (stored is JObject so && posted is JObject po)
            {
                var result = new JObject();
                foreach (var p in so.Properties())
                {
                    result[p.Name] = Merge(p.Value, po[p.Name], p.Name);
                }
                foreach (var p in po.Properties().Where(p => so[p.Name] == null))
                {
                    result[p.Name] = p.Value;
                }
                return result;
            }
            if (key.StartsWith("set_") && stored is JArray sa && posted is JArray pa)
            {
                return new JArray(sa.Concat(pa).Distinct(new JTokenEqualityComparer()));
            }
            bool numbers = (stored.Type == JTokenType.Integer || stored.Type == JTokenType.Float)
                && (posted.Type == JTokenType.Integer || posted.Type == JTokenType.Float);
            if (numbers && (key.StartsWith("repmax_") || key.StartsWith("acc_")))
            {
                return (double)stored > (double)posted ? stored : posted;
            }
            return posted;
        }
    }

    public class AnalyticsRecord
    {
        public string Stream;
        public byte[] Data;

        public string Text
        {
            get { return Encoding.UTF8.GetString(Data); }
        }
    }

    // One request as the servers received it (all of them are kept in LocalServers.Requests).
    public class ServerRequest
    {
        public string Host;
        public string Path;
        public string Method;
        public Dictionary<string, string> Fields;
        public byte[] Body;
    }
}
