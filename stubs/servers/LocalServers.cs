// Stand-in for the game's servers (remote config, profile sync, tickers, jackpot, tournaments and
// leaderboards, halloween board, coupons, receipt check, the analytics stream and NTP): one HTTP
// listener and one SNTP responder on 127.0.0.1 that keep what clients send and answer from it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs.Servers
{
    public static class LocalServers
    {
        public const string Host = "127.0.0.1";
        public const ulong ConfigKey = 0xDEADBEEF;

        // Lock this while reading or seeding the stores; requests are handled under it.
        public static readonly object Gate = new object();

        // Served encrypted: the game config and the IAP bonus config (by default the shipped
        // servers/config.json and servers/iap_config.json).
        public static string Config = DefaultConfig();
        public static string IapConfig = Shipped("iap_config.json");
        // Coupon id -> reply text; a missing id answers 404. Seeded from servers/coupons.json.
        public static readonly Dictionary<string, string> Coupons = new Dictionary<string, string>();
        // Ticker text by locale, else by country, else under "". Seeded from servers/tickers.json.
        public static readonly Dictionary<string, string> Tickers = new Dictionary<string, string>();
        public static readonly Dictionary<string, ProfileRecord> Profiles = new Dictionary<string, ProfileRecord>();
        // device id -> user id, from profile checks.
        public static readonly Dictionary<string, string> DeviceUsers = new Dictionary<string, string>();
        // Both profile stores are kept in this file, which runs share (STUBS_PROFILES, else
        // profiles.json next to the program): two data folders act as two devices of one player.
        public static readonly string ProfilesFile = Environment.GetEnvironmentVariable("STUBS_PROFILES") ?? Path.Combine(AppContext.BaseDirectory, "profiles.json");
        // Tournament boards by seed; the current seed is TournamentSeed, or the UTC day number when null.
        public static int? TournamentSeed;
        public static readonly Dictionary<int, Leaderboard> TournamentBoards = new Dictionary<int, Leaderboard>();
        public static readonly Dictionary<int, Leaderboard> PlanetBoards = new Dictionary<int, Leaderboard>();
        public static readonly Leaderboard HalloweenBoard = new Leaderboard();
        public static readonly List<AnalyticsRecord> AnalyticsRecords = new List<AnalyticsRecord>();
        public static readonly List<ServerRequest> Requests = new List<ServerRequest>();
        public static int NtpRequests;
        // The UTC time the SNTP responder reports, moving on with this machine's clock; null is this machine's clock.
        public static DateTime? Clock { get; private set; }
        static DateTime clockSetAt;

        static HttpListener listener;
        static UdpClient ntp;

        public static int HttpPort { get; private set; }
        public static int NtpPort { get; private set; }

        public static string BaseUrl
        {
            get { return "http://" + Host + ":" + HttpPort; }
        }

        // Starts both servers (once) and points every host of ServerSettings.Hosts at them.
        public static void Start()
        {
            lock (Gate)
            {
                if (listener != null)
                {
                    return;
                }
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                HttpPort = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                listener = new HttpListener();
                listener.Prefixes.Add(BaseUrl + "/");
                listener.Start();
                ntp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
                NtpPort = ((IPEndPoint)ntp.Client.LocalEndPoint).Port;
                Background(ServeHttp, listener);
                Background(ServeNtp, ntp);
                foreach (string host in ServerSettings.Hosts)
                {
                    ServerSettings.Set(host, BaseUrl + "/" + host);
                }
                // A run may set the time server's clock: STUBS_CLOCK, a UTC date and time.
                string clock = Environment.GetEnvironmentVariable("STUBS_CLOCK");
                if (!string.IsNullOrEmpty(clock))
                {
                    SetClock(DateTime.Parse(clock, System.Globalization.CultureInfo.InvariantCulture,
                        System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal));
                }
            }
        }

        public static void Stop()
        {
            lock (Gate)
            {
                if (listener == null)
                {
                    return;
                }
                foreach (string host in ServerSettings.Hosts)
                {
                    ServerSettings.Set(host, null);
                }
                listener.Close();
                ntp.Close();
                listener = null;
                ntp = null;
            }
        }

        // Empties every store and puts the defaults back.
        public static void Clear()
        {
            lock (Gate)
            {
                Config = DefaultConfig();
                IapConfig = Shipped("iap_config.json");
                TournamentSeed = null;
                NtpRequests = 0;
                Clock = null;
                Coupons.Clear();
                Tickers.Clear();
                Profiles.Clear();
                DeviceUsers.Clear();
                TournamentBoards.Clear();
                PlanetBoards.Clear();
                HalloweenBoard.Best.Clear();
                AnalyticsRecords.Clear();
                Requests.Clear();
                Seed();
            }
        }

        static LocalServers()
        {
            Seed();
            if (File.Exists(ProfilesFile))
            {
                JObject stores = JObject.Parse(File.ReadAllText(ProfilesFile));
                foreach (var profile in stores["Profiles"].ToObject<Dictionary<string, ProfileRecord>>())
                {
                    Profiles[profile.Key] = profile.Value;
                }
                foreach (var device in stores["DeviceUsers"].ToObject<Dictionary<string, string>>())
                {
                    DeviceUsers[device.Key] = device.Value;
                }
            }
        }

        // The shipped coupons and tickers.
        static void Seed()
        {
            foreach (var coupon in JObject.Parse(Shipped("coupons.json")))
            {
                Coupons[coupon.Key] = coupon.Value.ToString(Formatting.None);
            }
            foreach (var ticker in JObject.Parse(Shipped("tickers.json")))
            {
                Tickers[ticker.Key] = (string)ticker.Value;
            }
        }

        // The game config shipped next to the program (stubs/servers/config.json), else an empty one.
        public static string DefaultConfig()
        {
            return Shipped("config.json");
        }

        // A data file shipped next to the program (from stubs/servers/), else an empty object.
        static string Shipped(string name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, name);
            return File.Exists(path) ? File.ReadAllText(path) : "{}";
        }

        // The config stream: byte b at position p becomes ((b + 200 + p) & 0xFF) ^ key[p % 4],
        // with the key's four low bytes taken little-endian.
        public static byte[] Encrypt(byte[] data, ulong key)
        {
            var result = new byte[data.Length];
            for (int p = 0; p < data.Length; p++)
            {
                byte k = (byte)(key >> (8 * (p % 4)));
                result[p] = (byte)(((data[p] + 200 + p) & 0xFF) ^ k);
            }
            return result;
        }

        public static int CurrentSeed
        {
            get { return TournamentSeed ?? (int)(DateTime.UtcNow - DateTime.UnixEpoch).TotalDays; }
        }

        static void Background(Action<object> loop, object server)
        {
            new Thread(() => loop(server)) { IsBackground = true, Name = "LocalServers" }.Start();
        }

        static void ServeHttp(object server)
        {
            var http = (HttpListener)server;
            while (http.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = http.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    try
                    {
                        Reply(context, 500, e.Message);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        // SNTP: a 48-byte server reply carrying this machine's clock.
        static void ServeNtp(object server)
        {
            var udp = (UdpClient)server;
            while (true)
            {
                IPEndPoint from = null;
                byte[] request;
                try
                {
                    request = udp.Receive(ref from);
                }
                catch (Exception)
                {
                    return;
                }
                if (request.Length < 48)
                {
                    continue;
                }
                var reply = new byte[48];
                reply[0] = 0x1C; // no leap warning, version 3, server mode
                reply[1] = 1;    // stratum 1: a reference clock
                reply[2] = request[2];
                reply[3] = 0xEC;
                Array.Copy(request, 40, reply, 24, 8); // originate = the client's transmit time
                DateTime now = Now;
                WriteTimestamp(reply, 16, now);
                WriteTimestamp(reply, 32, now);
                WriteTimestamp(reply, 40, now);
                Interlocked.Increment(ref NtpRequests);
                try
                {
                    udp.Send(reply, reply.Length, from);
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        // The clock the SNTP responder reports (see Clock).
        public static DateTime Now
        {
            get { return Clock.HasValue ? Clock.Value + (DateTime.UtcNow - clockSetAt) : DateTime.UtcNow; }
        }

        // Sets the reported clock to utc from now on (null: this machine's clock).
        public static void SetClock(DateTime? utc)
        {
            clockSetAt = DateTime.UtcNow;
            Clock = utc;
        }

        // NTP format: big-endian seconds since 1900-01-01 UTC, then the fraction in 1/2^32 s.
        static void WriteTimestamp(byte[] packet, int offset, DateTime utc)
        {
            double seconds = (utc - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            uint whole = (uint)Math.Floor(seconds);
            uint fraction = (uint)((seconds - Math.Floor(seconds)) * 4294967296.0);
            for (int i = 0; i < 4; i++)
            {
                packet[offset + i] = (byte)(whole >> (24 - 8 * i));
                packet[offset + 4 + i] = (byte)(fraction >> (24 - 8 * i));
            }
        }

        static Dictionary<string, string> ParseForm(string text, Dictionary<string, string> into)
        {
            foreach (string pair in text.TrimStart('?').Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                into[key] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return into;
        }

        // The path is /<original host>/<original path>.
        static void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            byte[] body;
            using (var memory = new MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                body = memory.ToArray();
            }
            string[] parts = request.Url.AbsolutePath.TrimStart('/').Split(new[] { '/' }, 2);
            var received = new ServerRequest
            {
                Host = parts[0],
                Path = "/" + (parts.Length > 1 ? parts[1] : string.Empty),
                Method = request.HttpMethod,
                Body = body,
                Fields = ParseForm(Encoding.UTF8.GetString(body), ParseForm(request.Url.Query, new Dictionary<string, string>()))
            };
            string route = received.Path.Substring(received.Path.LastIndexOf('/') + 1);
            lock (Gate)
            {
                Requests.Add(received);
                switch (received.Host)
                {
                    case "config.example":
                        Reply(context, 200, Encrypt(Encoding.UTF8.GetBytes(Config), ConfigKey), "application/octet-stream");
                        return;
                    case "iap-config.example":
                    case "s3.amazonaws.com":
                        Reply(context, 200, Encrypt(Encoding.UTF8.GetBytes(IapConfig), ConfigKey), "application/octet-stream");
                        return;
                    case "rc-sync.example":
                        SyncRoute(context, route, received);
                        File.WriteAllText(ProfilesFile, new JObject { ["Profiles"] = JObject.FromObject(Profiles), ["DeviceUsers"] = JObject.FromObject(DeviceUsers) }.ToString());
                        return;
                    case "sync.game.example":
                        HalloweenRoute(context, route, received.Fields);
                        return;
                    case "coupons.example":
                        string coupon;
                        string id = Field(received.Fields, "id");
                        if (route == "coupon" && Coupons.TryGetValue(id, out coupon))
                        {
                            Reply(context, 200, coupon);
                        }
                        else
                        {
                            Reply(context, 404, "no such coupon");
                        }
                        return;
                    case "v.example":
                        Reply(context, 200, VerifyReceipt(Field(received.Fields, "receipt")));
                        return;
                }
                if (received.Host.StartsWith("firehose.") && request.HttpMethod == "POST")
                {
                    AnalyticsRecords.Add(new AnalyticsRecord { Stream = request.Headers["X-Firehose-Stream"], Data = body });
                    Reply(context, 200, Guid.NewGuid().ToString("N"));
                    return;
                }
                Reply(context, 404, "unknown server");
            }
        }

        static string Field(Dictionary<string, string> fields, string name)
        {
            string value;
            return fields.TryGetValue(name, out value) ? value : string.Empty;
        }

        static void SyncRoute(HttpListenerContext context, string route, ServerRequest received)
        {
            var f = received.Fields;
            string device = Field(f, "device_id");
            string user = Field(f, "user_id");
            ProfileRecord record;
            switch (route)
            {
                case "profile_check":
                {
                    // "sync" when the server has nothing newer than this device: no record yet, the
                    // device wrote the last copy itself, or it already holds the last sync id;
                    // otherwise another device moved on and the profiles must be merged.
                    string key = UserKey(user, device);
                    DeviceUsers[device] = key;
                    bool sync = !Profiles.TryGetValue(key, out record) || record.DeviceId == device
                        || Field(f, "last_sync_id") == record.SyncId.ToString();
                    Reply(context, 200, new JObject { ["status"] = sync ? "sync" : "merge" });
                    return;
                }
                case "profile_sync":
                {
                    string profile = Field(f, "profile");
                    string key = UserKey(ProfileUser(profile), device);
                    if (key == "device:" + device && DeviceUsers.ContainsKey(device))
                    {
                        key = DeviceUsers[device];
                    }
                    record = Store(key, device, profile);
                    Reply(context, 200, new JObject { ["last_sync_id"] = record.SyncId, ["last_sync_data"] = record.SyncData });
                    return;
                }
                case "profile_merge":
                {
                    string key = UserKey(user, device);
                    string posted = Field(f, "profile");
                    string merged = posted;
                    if (Profiles.TryGetValue(key, out record))
                    {
                        try
                        {
                            merged = ProfileRecord.Merge(JToken.Parse(record.Profile), JToken.Parse(posted)).ToString(Formatting.None);
                        }
                        catch (JsonException)
                        {
                        }
                    }
                    record = Store(key, device, merged);
                    Reply(context, 200, new JObject { ["profile"] = record.Profile });
                    return;
                }
                case "ticker_json":
                {
                    string ticker;
                    if (Tickers.TryGetValue(Field(f, "locale"), out ticker) || Tickers.TryGetValue(Field(f, "country"), out ticker)
                        || Tickers.TryGetValue(string.Empty, out ticker))
                    {
                        Reply(context, 200, new JObject { ["ticker"] = ticker });
                    }
                    else
                    {
                        Reply(context, 200, new JObject());
                    }
                    return;
                }
                case "jackpot":
                case "bigfoot":
                    // Kept in Requests; the game does not read the answer.
                    Reply(context, 200, new JObject { ["status"] = "ok" });
                    return;
                case "tournament_result":
                    Board(TournamentBoards, CurrentSeed).Submit(Entry(f));
                    Reply(context, 200, new JObject { ["status"] = "ok" });
                    return;
                case "tournament":
                {
                    int seed = CurrentSeed;
                    var answer = Board(TournamentBoards, seed).Answer(Field(f, "gc_id"));
                    DateTime now = DateTime.UtcNow;
                    answer["current_time"] = new DateTimeOffset(now).ToUnixTimeSeconds();
                    answer["end_tournament_time"] = new DateTimeOffset(now.Date.AddDays(1)).ToUnixTimeSeconds();
                    answer["tournament_seed"] = seed;
                    int previous = TournamentBoards.Keys.Where(k => k < seed).DefaultIfEmpty(int.MinValue).Max();
                    if (previous != int.MinValue && TournamentBoards[previous].Best.Count > 0)
                    {
                        answer["yesterday_winner"] = TournamentBoards[previous].Ranked()[0].ToJson(1);
                    }
                    Reply(context, 200, answer);
                    return;
                }
                case "planet_board_result":
                    Board(PlanetBoards, PlanetId(f)).Submit(Entry(f));
                    Reply(context, 200, new JObject { ["status"] = "ok" });
                    return;
                case "planet_board":
                {
                    var answer = Board(PlanetBoards, PlanetId(f)).Answer(Field(f, "gc_id"));
                    answer["planet_id"] = PlanetId(f);
                    Reply(context, 200, answer);
                    return;
                }
            }
            Reply(context, 404, "unknown route");
        }

        static void HalloweenRoute(HttpListenerContext context, string route, Dictionary<string, string> f)
        {
            if (route == "halloween_event_result")
            {
                HalloweenBoard.Submit(Entry(f));
                Reply(context, 200, new JObject { ["status"] = "ok" });
            }
            else if (route == "halloween_event")
            {
                Reply(context, 200, HalloweenBoard.Answer(Field(f, "gc_id")));
            }
            else
            {
                Reply(context, 404, "unknown route");
            }
        }

        static string UserKey(string user, string device)
        {
            return string.IsNullOrEmpty(user) ? "device:" + device : user;
        }

        static string ProfileUser(string profile)
        {
            try
            {
                return (string)JObject.Parse(profile)["service_GCUserID"] ?? string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        // Keeps the profile under a new sync id, written into the profile's own service fields too.
        static ProfileRecord Store(string key, string device, string profile)
        {
            ProfileRecord record;
            if (!Profiles.TryGetValue(key, out record))
            {
                record = Profiles[key] = new ProfileRecord { UserId = key };
            }
            record.SyncId++;
            record.DeviceId = device;
            record.SyncData = DateTime.UtcNow.ToString("o");
            try
            {
                var o = JObject.Parse(profile);
                o["service_lastSyncId"] = record.SyncId;
                o["service_lastSyncData"] = record.SyncData;
                profile = o.ToString(Formatting.None);
            }
            catch (JsonException)
            {
            }
            record.Profile = profile;
            return record;
        }

        static Leaderboard Board(Dictionary<int, Leaderboard> boards, int key)
        {
            Leaderboard board;
            if (!boards.TryGetValue(key, out board))
            {
                board = boards[key] = new Leaderboard();
            }
            return board;
        }

        static int PlanetId(Dictionary<string, string> f)
        {
            int id;
            int.TryParse(Field(f, "planet_id"), out id);
            return id;
        }

        // A result form: gc_id (or user_id), name, result or mileage, optional use_time + time, rover.
        static BoardEntry Entry(Dictionary<string, string> f)
        {
            long result;
            double time = -1;
            string id = Field(f, "gc_id");
            long.TryParse(f.ContainsKey("result") ? f["result"] : Field(f, "mileage"), out result);
            string useTime = Field(f, "use_time").ToLowerInvariant();
            if ((useTime != "1" && useTime != "true") || !double.TryParse(Field(f, "time"),
                System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out time))
            {
                time = -1;
            }
            return new BoardEntry
            {
                Id = id.Length > 0 ? id : Field(f, "user_id"),
                Name = Field(f, "name"),
                Result = result,
                Time = time,
                Rover = f.ContainsKey("rover") ? f["rover"] : null
            };
        }

        // Apple verifyReceipt shape: status 0 with the transaction ids the base64 receipt holds, 21002 otherwise.
        static JObject VerifyReceipt(string receipt)
        {
            var ids = new List<string>();
            try
            {
                FindTransactions(JToken.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(receipt))), ids);
            }
            catch (Exception)
            {
            }
            if (ids.Count == 0)
            {
                return new JObject { ["status"] = 21002 };
            }
            var inApp = new JArray(ids.Distinct().Select(id => new JObject { ["transaction_id"] = id }));
            return new JObject { ["status"] = 0, ["receipt"] = new JObject { ["in_app"] = inApp } };
        }

        // transaction_id / TransactionID / orderId values anywhere in the receipt, also inside JSON strings.
        static void FindTransactions(JToken token, List<string> ids)
        {
            if (token is JObject o)
            {
                foreach (var p in o.Properties())
                {
                    string name = p.Name.Replace("_", string.Empty).ToLowerInvariant();
                    if ((name == "transactionid" || name == "orderid") && p.Value.Type == JTokenType.String && ((string)p.Value).Length > 0)
                    {
                        ids.Add((string)p.Value);
                    }
                    else
                    {
                        FindTransactions(p.Value, ids);
                    }
                }
            }
            else if (token is JArray a)
            {
                foreach (var item in a)
                {
                    FindTransactions(item, ids);
                }
            }
            else if (token.Type == JTokenType.String && ((string)token).TrimStart().StartsWith("{"))
            {
                try
                {
                    FindTransactions(JToken.Parse((string)token), ids);
                }
                catch (JsonException)
                {
                }
            }
        }

        static void Reply(HttpListenerContext context, int status, JObject json)
        {
            Reply(context, status, Encoding.UTF8.GetBytes(json.ToString(Formatting.None)), "application/json");
        }

        static void Reply(HttpListenerContext context, int status, string text)
        {
            Reply(context, status, Encoding.UTF8.GetBytes(text), "text/plain; charset=utf-8");
        }

        static void Reply(HttpListenerContext context, int status, byte[] body, string contentType)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
