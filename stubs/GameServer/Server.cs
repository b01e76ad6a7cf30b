// Stands in for the game's poker server (not part of the client): plain HTTP on 127.0.0.1, state in
// memory seeded from seed.json. POST /<action> with form fields (userId, authToken, then the action's
// own) answers JSON with the field names of src/Data.cs; a failure is {"success":false,"cause":"..."}.
// Events are queued per user and polled (getEvents); GET /img/... gives one blank PNG. It deals no cards:
// a host posts game events (jackpot, Sit&Go winners, xp with a level, room messages) with PostEvent or
// /postEvent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Fail : Exception { public Fail(string cause) : base(cause) { } }

    public class GiftRec { public int gift_id; public int from; public long time; }

    public class UserRec
    {
        public int id, level = 1, xp, vip, daysInRow, volume = 100, age;
        public string name, deviceId, photo, country, email = "", facebookId = "", club, authToken, roomId, lastDaily, chipsDay, gender;
        public decimal balance, max_amount, sentToday, receivedToday;
        public bool online;
        public List<int> buddies = new List<int>(), requests = new List<int>(), achievements = new List<int>();
        public Dictionary<string, decimal> stats = new Dictionary<string, decimal>();
        public Dictionary<string, int> combos = new Dictionary<string, int>();
        public List<GiftRec> gifts = new List<GiftRec>();
        public long lastTimeBonus, createTime;
        public DateTime lastPoll;
        public bool Online => online || (DateTime.UtcNow - lastPoll).TotalSeconds < 15;
    }

    public class Seat { public int userId; public decimal stack; public bool sitOut; }

    public class RoomRec
    {
        public string roomId, roomName, gameType = "poker", password = "", prizes = "";
        public int creatorId, maxPlaces = 9;
        public decimal smallBet, autoFold = 20, payment, stack;
        public bool vip;
        public Dictionary<int, Seat> seats = new Dictionary<int, Seat>();
        public List<int> joined = new List<int>();
        public bool SitnGo => gameType == "sitngo";
        public decimal MinBuyIn => SitnGo ? payment : smallBet * 10;
        public decimal MaxBuyIn => SitnGo ? payment : smallBet * 200;
    }

    public class Server
    {
        static readonly byte[] Png = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
        readonly object gate = new object();
        TcpListener[] listeners;
        public readonly JObject Seed;
        public readonly string ImgBase;
        public List<UserRec> Users;
        public List<RoomRec> Rooms;
        public List<JObject> Clubs, Gifts, Achievements, Tickets = new List<JObject>();
        public JObject Jackpot;
        public readonly Dictionary<int, List<JObject>> Events = new Dictionary<int, List<JObject>>();
        readonly Dictionary<string, Func<UserRec, Dictionary<string, string>, object>> actions;
        int nextRoom = 1, nextChips = 1;

        public Server(string seedPath = null)
        {
            seedPath = seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
            Seed = JObject.Parse(File.ReadAllText(seedPath));
            ImgBase = (string)Seed["imgBase"];
            Users = Seed["users"].ToObject<List<UserRec>>();
            foreach (var u in Users) u.photo = u.photo ?? Photo(u.id);
            Rooms = Seed["rooms"].ToObject<List<RoomRec>>();
            Clubs = Seed["clubs"].ToObject<List<JObject>>();
            Gifts = Seed["gifts"].ToObject<List<JObject>>();
            Achievements = Seed["achievements"].ToObject<List<JObject>>();
            Jackpot = (JObject)Seed["jackpot"];
            actions = new Dictionary<string, Func<UserRec, Dictionary<string, string>, object>>
            {
                ["getUserInfo"] = (u, f) => UserInfo(u),
                ["getUserData"] = GetUserData,
                ["getAchievements"] = (u, f) => new { achievements = Achievements.Select(a => DirAchievement(a, u)) },
                ["getRooms"] = (u, f) => new { rooms = Rooms.Select(Pocket) },
                ["createRoom"] = CreateRoom,
                ["joinRoom"] = JoinRoom,
                ["leaveRoom"] = LeaveRoom,
                ["sitDown"] = SitDown,
                ["rebuy"] = Rebuy,
                ["sitOut"] = SitOut,
                ["getProfile"] = (u, f) => Profile(u, string.IsNullOrEmpty(Get(f, "profileId")) ? u : Find(Get(f, "profileId"))),
                ["updateProfile"] = UpdateProfile,
                ["buddyRequest"] = BuddyRequest,
                ["buddyDelete"] = BuddyDelete,
                ["brag"] = Brag,
                ["chipsLimit"] = ChipsLimit,
                ["sendChips"] = SendChips,
                ["getGifts"] = (u, f) => new { gifts = Gifts.Select(ShopGift) },
                ["sendGift"] = SendGift,
                ["getPayments"] = GetPayments,
                ["verifyPayment"] = (u, f) => throw new Fail("The payment could not be verified: no billing service here"),
                ["getJackpot"] = (u, f) => Jackpot,
                ["timeBonus"] = TimeBonus,
                ["clubDetails"] = ClubDetails,
                ["clubUsers"] = ClubUsers,
                ["leaveClub"] = LeaveClub,
                ["getUserClub"] = (u, f) => new { club = ClubOf(u) },
                ["getNews"] = (u, f) => new { news = Seed["news"].Select(n => new { id = (int)n["id"], title = (string)n["title"], text = (string)n["text"], date = (string)n["date"], pic = ImgBase + n["pic"] }) },
                ["supportTicket"] = SupportTicket,
                ["volume"] = Volume,
                ["pvp"] = Pvp,
                ["leaderboard"] = Leaderboard,
                ["getEvents"] = GetEvents,
            };
        }

        // ---- hosting ----
        public void Start(string host, params int[] ports)
        {
            listeners = ports.Select(p => new TcpListener(IPAddress.Parse(host), p)).ToArray();
            try
            {
                foreach (var l in listeners)
                {
                    l.Start();
                    new Thread(() =>
                    {
                        while (true)
                        {
                            TcpClient c;
                            try { c = l.AcceptTcpClient(); } catch { break; }
                            // a thread of its own: a blocking read must not hold up the pool that the client's sends run on
                            new Thread(() => Serve(c)) { IsBackground = true }.Start();
                        }
                    }) { IsBackground = true }.Start();
                }
            }
            catch { Stop(); throw; }
        }

        public void Stop()
        {
            if (listeners == null) return;
            foreach (var l in listeners) l.Stop();
            listeners = null;
        }

        public void PostEvent(int userId, string json)
        {
            lock (gate) Queue(userId, JObject.Parse(json));
        }

        public UserRec User(int id) { lock (gate) return Users.FirstOrDefault(u => u.id == id); }
        public RoomRec Room(string id) { lock (gate) return Rooms.FirstOrDefault(r => r.roomId == id); }

        /// <summary>One HTTP/1.1 request on the connection (request line, headers, a form body of
        /// Content-Length), one answer, then the connection closes.</summary>
        void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                byte[] body;
                string type = "application/json";
                try
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    var path = reader.ReadLine().Split(' ')[1];
                    int length = 0;
                    for (var line = reader.ReadLine(); !string.IsNullOrEmpty(line); line = reader.ReadLine())
                        if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15).Trim());
                    var form = new char[length];
                    reader.ReadBlock(form, 0, length);
                    if (path.StartsWith("/img/")) { body = Png; type = "image/png"; }
                    else body = Encoding.UTF8.GetBytes(Handle(path.Trim('/'), ReadForm(new string(form))));
                }
                catch (Exception e) { body = Encoding.UTF8.GetBytes(Reply(false, e.Message)); }
                try
                {
                    var head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(body, 0, body.Length);
                }
                catch { }
            }
        }

        /// <summary>An application/x-www-form-urlencoded body.</summary>
        static Dictionary<string, string> ReadForm(string text)
        {
            var f = new Dictionary<string, string>();
            foreach (var pair in text.Split('&'))
            {
                if (pair.Length == 0) continue;
                int e = pair.IndexOf('=');
                f[WebUtility.UrlDecode(e < 0 ? pair : pair.Substring(0, e))] = e < 0 ? "" : WebUtility.UrlDecode(pair.Substring(e + 1));
            }
            return f;
        }

        static string Reply(bool ok, string cause) => new JObject { ["success"] = ok, ["cause"] = cause }.ToString(Formatting.None);

        /// <summary>Answers one action (also usable without HTTP).</summary>
        public string Handle(string action, Dictionary<string, string> f)
        {
            lock (gate)
            {
                try
                {
                    object result;
                    if (action == "login") result = Login(f);
                    else if (action == "postEvent")
                    {
                        var to = Find(Get(f, "to"));
                        Queue(to.id, JObject.Parse(Get(f, "event")));
                        result = new { };
                    }
                    else
                    {
                        if (!actions.TryGetValue(action, out var act)) throw new Fail("Unknown action " + action);
                        var u = Find(Get(f, "userId"));
                        if (u.authToken == null || u.authToken != Get(f, "authToken")) throw new Fail("Wrong auth token");
                        result = act(u, f);
                    }
                    var j = result is JObject o ? (JObject)o.DeepClone() : JObject.FromObject(result);
                    if (j["success"] == null) j.AddFirst(new JProperty("success", true));
                    return j.ToString(Formatting.None);
                }
                catch (Fail e) { return Reply(false, e.Message); }
                catch (Exception e) when (e is FormatException || e is JsonException || e is OverflowException) { return Reply(false, "Bad request"); }
            }
        }

        // ---- helpers ----
        string Photo(int id) => ImgBase + "photos/" + id + ".png";
        static string Get(Dictionary<string, string> f, string k) => f.TryGetValue(k, out var v) ? v : null;
        static decimal Money(Dictionary<string, string> f, string k)
        {
            if (!decimal.TryParse(Get(f, k), NumberStyles.Number, CultureInfo.InvariantCulture, out var d) || d < 0) throw new Fail("Wrong amount");
            return d;
        }
        UserRec Find(string id) => Users.FirstOrDefault(u => u.id.ToString() == id) ?? throw new Fail("Unknown user");
        RoomRec RoomOf(UserRec u) => Rooms.FirstOrDefault(r => r.roomId == u.roomId) ?? throw new Fail("You are not in a room");
        static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        static string Today => DateTime.UtcNow.ToString("yyyy-MM-dd");
        decimal Cfg(string group, string key) => (decimal)Seed[group][key];

        void Queue(int userId, JObject ev)
        {
            if (!Events.TryGetValue(userId, out var q)) Events[userId] = q = new List<JObject>();
            q.Add(ev);
        }
        void Queue(int userId, string type, object data)
        {
            var j = JObject.FromObject(data);
            j.AddFirst(new JProperty("type", type));
            Queue(userId, j);
        }

        static object Sender(UserRec u) => new { id = u.id.ToString(), name = u.name, photo = u.photo, online = u.Online };
        int Rank(UserRec u) => Users.OrderByDescending(x => x.balance).ToList().IndexOf(u) + 1;
        JObject ClubRec(string id) => Clubs.FirstOrDefault(c => (string)c["id"] == id);
        object ClubOf(UserRec u)
        {
            var c = u.club == null ? null : ClubRec(u.club);
            if (c == null) return null;
            return new { id = (string)c["id"], user_id = (string)c["user_id"], name = (string)c["name"], users = Users.Count(x => x.club == u.club).ToString(), is_abstract = "0", create_time = (string)c["create_time"], pic = (string)c["pic"] };
        }

        object UserInfo(UserRec u) => new { userName = u.name, id = u.id, authToken = u.authToken, photo = u.photo, vip = u.vip, canChat = true, balance = u.balance, role = "player", xp = u.xp, level = u.level };

        object Info(UserRec u) => new
        {
            id = u.id, name = u.name, photo = u.photo, age = u.age, gender = u.gender, level = u.level, experience = u.xp, balance = u.balance,
            max_amount = Math.Max(u.max_amount, u.balance), createTime = u.createTime, facebookId = u.facebookId, country = u.country ?? (string)Seed["newUser"]["country"],
            vip = u.vip, buddies = u.buddies.Count.ToString()
        };

        object AchievementData(JObject a, bool dir) => new Dictionary<string, object>
        {
            ["id"] = (int)a["id"], ["level_id"] = dir ? (object)"1" : 1, ["name"] = (string)a["name"], ["description"] = (string)a["description"],
            ["type"] = (string)a["game"], ["field"] = (string)a["field"], ["amount"] = (decimal)a["amount"], ["reward"] = (string)a["reward"], ["xp"] = "50",
            ["bonus"] = dir ? (object)(decimal)a["reward"] : (string)a["reward"], ["vip_xp"] = "75", ["vip_bonus"] = "1500", ["pic"] = "ach" + a["id"] + ".png"
        };

        JObject DirAchievement(JObject a, UserRec u)
        {
            var j = JObject.FromObject(AchievementData(a, true));
            var own = u.achievements.Contains((int)a["id"]) ? "1" : "0";
            j["cards"] = ""; j["game"] = a["game"]; j["section"] = a["section"]; j["repeat"] = "0"; j["done"] = own; j["collected"] = own;
            return j;
        }

        // ---- login and user data ----
        object Login(Dictionary<string, string> f)
        {
            var device = Get(f, "deviceId");
            if (string.IsNullOrEmpty(device)) throw new Fail("No device id");
            if ((Get(f, "loginType") ?? "2") != "2") throw new Fail("Only the guest login (type 2) is available");
            var u = Users.FirstOrDefault(x => x.deviceId == device);
            if (u == null)
            {
                int id = Users.Max(x => x.id) + 1;
                u = new UserRec { id = id, name = "Guest" + id, deviceId = device, balance = Cfg("newUser", "balance"), country = (string)Seed["newUser"]["country"], photo = Photo(id), createTime = Now };
                Users.Add(u);
            }
            u.authToken = u.authToken ?? Guid.NewGuid().ToString("N");
            u.lastPoll = DateTime.UtcNow;
            int.TryParse(Get(f, "serverId"), out var server);
            return new { userId = u.id, authToken = u.authToken, serverLogin = "user" + u.id, serverPass = "", serverId = server == 0 ? 1 : server };
        }

        object GetUserData(UserRec u, Dictionary<string, string> f)
        {
            object daily = null;
            if (u.lastDaily != Today)
            {
                bool row = u.lastDaily == null || u.lastDaily == DateTime.UtcNow.AddDays(-1).ToString("yyyy-MM-dd");
                int index = row ? Math.Min(u.daysInRow + 1, 5) : 1;
                decimal basic = Cfg("dailyBonus", "basic"), buddy = Cfg("dailyBonus", "perBuddy") * u.buddies.Count,
                    days = Cfg("dailyBonus", "perDay") * (index - 1), vip = Cfg("dailyBonus", "vip") * u.vip, total = basic + buddy + days + vip;
                int xp = (int)Cfg("dailyBonus", "xp");
                bool first = u.lastDaily == null && u.daysInRow == 0;
                u.daysInRow = index; u.lastDaily = Today; u.balance += total; u.xp += xp;
                var levels = Seed["levels"].ToObject<int[]>();
                while (u.level < levels.Length && u.xp >= levels[u.level]) u.level++;
                daily = new
                {
                    ready = false,
                    collected = new
                    {
                        first, index, loyalty = "0", daily = total.ToString(), basic = basic.ToString(), days = days.ToString(), club = "0", vip = vip.ToString(),
                        buddy = buddy.ToString(), success = true, xp = new { bonus = xp.ToString(), xp = u.xp.ToString(), level = u.level.ToString() }, amount = total
                    }
                };
            }
            return new
            {
                settings = new { volume = u.volume, user_id = u.id, auto_muck = 0, auto_rebuy = 0, block_gifts = 0, block_requests = 0, hide_combo = 0 },
                ignored = new object[0], blist = new int[0],
                bonuses = new { daily_bonus = daily, time_bonus = TimeBonusState(u), luck_bonus = new { ready = false, seconds = 0, limit = 0, interval = 0, ids = new object[0] }, like_bonus = new { ready = false, amount = 0 } },
                events = new object[0], club = ClubOf(u), vip = u.vip > 0 ? new { } : null, devices = new[] { u.deviceId }, country = u.country, supportId = "S" + u.id, email = u.email
            };
        }

        object TimeBonusState(UserRec u)
        {
            long left = Math.Max(0, u.lastTimeBonus + (long)Cfg("timeBonus", "interval") - Now);
            return new { ready = left == 0, seconds = left, amount = Cfg("timeBonus", "amount") };
        }

        object TimeBonus(UserRec u, Dictionary<string, string> f)
        {
            long left = Math.Max(0, u.lastTimeBonus + (long)Cfg("timeBonus", "interval") - Now);
            if (left > 0) return new { success = false, cause = "Time bonus is not ready", bonus = new { ready = false, seconds = left } };
            decimal amount = Cfg("timeBonus", "amount");
            u.balance += amount; u.lastTimeBonus = Now;
            return new { amount, balance = u.balance, bonus = new { ready = false, seconds = (long)Cfg("timeBonus", "interval") } };
        }

        object UpdateProfile(UserRec u, Dictionary<string, string> f)
        {
            var name = (Get(f, "name") ?? "").Trim();
            if (name.Length == 0) throw new Fail("Incorrect name!");
            if (name.Contains(" ")) throw new Fail("Incorrect name! Remove space!");
            if (name.Length > 20) throw new Fail("The name is too long");
            u.name = name;
            return new { player = Info(u) };
        }

        object Volume(UserRec u, Dictionary<string, string> f)
        {
            if (!int.TryParse(Get(f, "volume"), out var v) || v < 0 || v > 100) throw new Fail("Wrong volume");
            u.volume = v;
            return new { volume = v };
        }

        object SupportTicket(UserRec u, Dictionary<string, string> f)
        {
            var email = Get(f, "email") ?? "";
            int at = email.IndexOf('@');
            if (at < 1 || !email.Substring(at).Contains(".")) throw new Fail("Wrong E-mail!");
            var category = Get(f, "category");
            if (!new[] { "customer", "purchases", "feedback", "connections", "other" }.Contains(category)) throw new Fail("Empty Category!");
            if (string.IsNullOrWhiteSpace(Get(f, "details"))) throw new Fail("Empty Details!");
            Tickets.Add(new JObject { ["id"] = Tickets.Count + 1, ["userId"] = u.id, ["email"] = email, ["category"] = category, ["details"] = Get(f, "details"), ["time"] = Now });
            return new { id = Tickets.Count };
        }

        // ---- profile ----
        object Profile(UserRec me, UserRec u) => new
        {
            info = Info(u),
            vip = u.vip > 0 ? new { level = u.vip, days = 30 } : null,
            stats = new
            {
                common = new
                {
                    user_id = u.id.ToString(), games = St(u, "games"), wins = St(u, "wins"), autowins = St(u, "autowins"), sitngo_games = St(u, "sitngo_games"),
                    sitngo_wins = St(u, "sitngo_wins"), allin_wins = St(u, "allin_wins"), max_gain = St(u, "max_gain")
                },
                combo = u.combos.Select(c => new { user_id = u.id.ToString(), code = c.Key, count = c.Value })
            },
            achievements = u.achievements.Select(id => Achievements.FirstOrDefault(a => (int)a["id"] == id)).Where(a => a != null)
                .Select(a => new { user_id = u.id.ToString(), achievement_id = (int)a["id"], collected = 1, count = 1, temp = "", achievement = AchievementData(a, false) }),
            gifts = u.gifts.Select(g =>
            {
                var s = Users.FirstOrDefault(x => x.id == g.from);
                return new { gift_id = g.gift_id, sender = new { name = s?.name ?? "", photo = s?.photo ?? "", id = g.from.ToString() }, time = g.time, date = DateTimeOffset.FromUnixTimeSeconds(g.time).ToString("yyyy-MM-dd") };
            }),
            buddy = me.buddies.Contains(u.id),
            online = u.Online,
            club = ClubOf(u),
            country = u.country
        };
        static decimal St(UserRec u, string k) => u.stats.TryGetValue(k, out var v) ? v : 0;

        // ---- rooms ----
        object Pocket(RoomRec r) => new
        {
            roomId = r.roomId, roomName = r.roomName, creatorId = r.creatorId, gameType = r.gameType, path = "/" + r.gameType + "/" + r.roomId, autoFold = r.autoFold,
            smallBet = r.smallBet, minBuyIn = r.MinBuyIn, maxBuyIn = r.MaxBuyIn, maxPlaces = r.maxPlaces, takenPlaces = r.seats.Count, freePlaces = r.maxPlaces - r.seats.Count,
            joinedUsersCount = r.joined.Count, password = r.password != "", specialPlaces = 0, payment = r.payment, stack = r.stack, prizes = r.prizes, vip = r.vip
        };

        object RoomInfo(RoomRec r)
        {
            var j = JObject.FromObject(Pocket(r));
            j["roomType"] = r.password != "" ? "private" : "public";
            j["autoFold"] = (int)r.autoFold;
            j["payment"] = r.payment.ToString(CultureInfo.InvariantCulture);
            j["interval"] = 0;
            return j;
        }

        object Player(int place, Seat s)
        {
            var u = Users.First(x => x.id == s.userId);
            return new
            {
                id = u.id, userName = u.name, placeId = place, lastActiveTime = Now.ToString(), pocketCards = new string[0], stack = new { value = s.stack }, inbox = new string[0],
                photo = u.photo, role = "player", betChips = new { value = 0 }, canChat = true, vip = u.vip,
                state = new { commands = new string[0], position = "", status = s.sitOut ? "sitout" : "waiting" }, cardsCombination = (object)null, waitingListPosition = 0, sitoutCount = 0
            };
        }

        object GameInfo(RoomRec r) => new
        {
            gameId = r.roomId + "-1", roomId = r.roomId, round = "waiting", freePlaces = r.maxPlaces - r.seats.Count, takenPlaces = r.seats.Count, currentPlayerId = 0,
            actions = new { call = false, check = false, raise = false, bet = false, all_in = false, fold = false }, currentPlayerTimeLeft = 0, bankAmount = 0, ante = 0,
            smallBet = r.smallBet, communityCards = new string[0], players = r.seats.OrderBy(s => s.Key).Select(s => Player(s.Key, s.Value)), waitingListCount = 0,
            lastBetAmount = 0, lastRaiseAmount = 0, eventIndex = 0, waitingListPosition = 0
        };

        object CreateRoom(UserRec u, Dictionary<string, string> f)
        {
            var name = (Get(f, "name") ?? "").Trim();
            var pass = Get(f, "password") ?? "";
            if (name.Length == 0) throw new Fail("Room name is empty!");
            if (Get(f, "pvp") != "1" && Rooms.Any(r => r.roomName == name)) throw new Fail("A room with this name already exists");
            if (pass.Contains(" ")) throw new Fail("Password should not contain spaces");
            decimal bet = Money(f, "smallBet"), speed = Money(f, "speed");
            if (bet <= 0) throw new Fail("Wrong bet");
            if (!int.TryParse(Get(f, "maxPlayers"), out var max) || max < 2 || max > 9) throw new Fail("Wrong number of players");
            var room = new RoomRec { roomId = "c" + nextRoom++, roomName = name, creatorId = u.id, smallBet = bet, maxPlaces = max, autoFold = speed, password = pass };
            Rooms.Add(room);
            return new { roomId = room.roomId, room = Pocket(room) };
        }

        void Leave(UserRec u)
        {
            var r = Rooms.FirstOrDefault(x => x.roomId == u.roomId);
            u.roomId = null;
            if (r == null) return;
            r.joined.Remove(u.id);
            foreach (var s in r.seats.Where(s => s.Value.userId == u.id).ToList())
            {
                if (!r.SitnGo) u.balance += s.Value.stack;
                r.seats.Remove(s.Key);
            }
        }

        object JoinRoom(UserRec u, Dictionary<string, string> f)
        {
            var r = Rooms.FirstOrDefault(x => x.roomId == Get(f, "roomId")) ?? throw new Fail("Room not found");
            if (r.password != "" && Get(f, "password") != r.password) throw new Fail("Wrong password!");
            if (r.vip && u.vip == 0) throw new Fail("This room is for VIP players only");
            if (u.roomId != r.roomId) Leave(u);
            u.roomId = r.roomId;
            if (!r.joined.Contains(u.id)) r.joined.Add(u.id);
            foreach (var id in r.joined) Queue(id, "message", new { message = "hello", userId = u.id, text = u.name, roomId = r.roomId });
            return new { roomInfo = RoomInfo(r), gameInfo = GameInfo(r) };
        }

        object LeaveRoom(UserRec u, Dictionary<string, string> f)
        {
            var r = RoomOf(u);
            Leave(u);
            return new { roomId = r.roomId, balance = u.balance };
        }

        KeyValuePair<int, Seat> SeatOf(UserRec u, RoomRec r)
        {
            var s = r.seats.FirstOrDefault(x => x.Value.userId == u.id);
            if (s.Value == null) throw new Fail("You are not seated");
            return s;
        }

        object SitDown(UserRec u, Dictionary<string, string> f)
        {
            var r = RoomOf(u);
            if (r.seats.Values.Any(s => s.userId == u.id)) throw new Fail("You are already seated");
            if (!int.TryParse(Get(f, "place"), out var place) || place < 0 || place >= r.maxPlaces) throw new Fail("Wrong place");
            if (r.seats.ContainsKey(place)) throw new Fail("This place is taken");
            decimal amount = Money(f, "amount"), stack = amount;
            if (r.SitnGo) { amount = r.payment; stack = r.stack; }
            else if (amount < r.MinBuyIn || amount > r.MaxBuyIn) throw new Fail("The buy-in must be from " + r.MinBuyIn + " to " + r.MaxBuyIn);
            if (amount > u.balance) throw new Fail("Not enough chips");
            u.balance -= amount;
            r.seats[place] = new Seat { userId = u.id, stack = stack };
            return new { roomId = r.roomId, placeId = place, stack, balance = u.balance, gameInfo = GameInfo(r) };
        }

        object Rebuy(UserRec u, Dictionary<string, string> f)
        {
            var r = RoomOf(u);
            var s = SeatOf(u, r).Value;
            if (r.SitnGo) throw new Fail("No rebuy in Sit&Go");
            var amount = Money(f, "amount");
            if (amount <= 0) throw new Fail("Wrong amount");
            if (s.stack + amount > r.MaxBuyIn) throw new Fail("The stack may not exceed " + r.MaxBuyIn);
            if (amount > u.balance) throw new Fail("Not enough chips");
            u.balance -= amount; s.stack += amount;
            return new { roomId = r.roomId, stack = s.stack, balance = u.balance, gameInfo = GameInfo(r) };
        }

        object SitOut(UserRec u, Dictionary<string, string> f)
        {
            var r = RoomOf(u);
            var s = SeatOf(u, r);
            bool on = Get(f, "status") == "1" || Get(f, "status") == "true";
            bool back = s.Value.sitOut && !on;
            s.Value.sitOut = on;
            if (back) foreach (var id in r.joined) Queue(id, "message", new { message = "hello", userId = u.id, text = u.name, roomId = r.roomId });
            return new { status = on ? "sitout" : "sitin", playerId = u.id, roomId = r.roomId, placeId = s.Key, stack = s.Value.stack, balance = u.balance, gameInfo = GameInfo(r) };
        }

        // ---- buddies ----
        object BuddyRequest(UserRec u, Dictionary<string, string> f)
        {
            var b = Find(Get(f, "buddyId"));
            if (b == u) throw new Fail("You cannot add yourself");
            if (u.buddies.Contains(b.id)) throw new Fail("Already your buddy");
            if (u.requests.Remove(b.id))
            {
                u.buddies.Add(b.id); b.buddies.Add(u.id);
                Queue(b.id, "buddy_response", new { receiver = Sender(u) });
                return new { accepted = 1 };
            }
            if (b.requests.Contains(u.id)) throw new Fail("Request already sent");
            b.requests.Add(u.id);
            Queue(b.id, "buddy_request", new { sender = Sender(u) });
            return new { accepted = 0 };
        }

        object BuddyDelete(UserRec u, Dictionary<string, string> f)
        {
            var b = Find(Get(f, "buddyId"));
            bool was = u.buddies.Remove(b.id) | b.buddies.Remove(u.id) | u.requests.Remove(b.id) | b.requests.Remove(u.id);
            if (!was) throw new Fail("Not your buddy");
            Queue(b.id, "buddy_delete", new { sender = Sender(u) });
            return new { buddyId = b.id.ToString() };
        }

        object Brag(UserRec u, Dictionary<string, string> f)
        {
            var b = Find(Get(f, "friendId"));
            if (b == u) throw new Fail("You cannot brag to yourself");
            Func<UserRec, object> data = x => new { id = x.id.ToString(), facebookId = x.facebookId, name = x.name, photo = x.photo, rank = Rank(x), level = x.level, experience = x.xp };
            return new { my_data = data(u), friend_data = data(b) };
        }

        // ---- chips and gifts ----
        void NewDay(UserRec u)
        {
            if (u.chipsDay == Today) return;
            u.chipsDay = Today; u.sentToday = 0; u.receivedToday = 0;
        }

        object ChipsLimit(UserRec u, Dictionary<string, string> f)
        {
            var b = Find(Get(f, "friendId"));
            if (b == u) throw new Fail("You cannot send chips to yourself");
            NewDay(u); NewDay(b);
            decimal amount = Cfg("sendChips", "amount"), limit = Cfg("sendChips", "dailyLimit");
            bool can = u.sentToday + amount <= limit && b.receivedToday + amount <= Cfg("sendChips", "receiveLimit");
            return new { amount = can ? amount : 0, limit = limit.ToString("0"), send = u.sentToday.ToString("0"), done = u.sentToday >= limit ? "1" : "0" };
        }

        object SendChips(UserRec u, Dictionary<string, string> f)
        {
            var b = Find(Get(f, "friendId"));
            if (b == u) throw new Fail("You cannot send chips to yourself");
            NewDay(u); NewDay(b);
            decimal amount = Cfg("sendChips", "amount");
            if (u.sentToday + amount > Cfg("sendChips", "dailyLimit")) throw new Fail("You have reached your daily chips limit");
            if (b.receivedToday + amount > Cfg("sendChips", "receiveLimit")) throw new Fail("The player cannot receive more chips today");
            if (amount > u.balance) throw new Fail("Not enough chips");
            u.balance -= amount; b.balance += amount; u.sentToday += amount; b.receivedToday += amount;
            Queue(b.id, "chips", new { id = (nextChips++).ToString(), amount, why = "friend", sender = Sender(u), balance = b.balance });
            return new { amount, id = b.id.ToString(), friend = b.name, balance = u.balance, friendBalance = b.balance };
        }

        object ShopGift(JObject g) => new
        {
            id = (string)g["id"], name = (string)g["name"], price = (decimal)g["price"], price_usd = (decimal)g["price_usd"], pic = (string)g["pic"], swf = "",
            category = (string)g["category"], w = "160", h = "160", pos = "0", vip = (string)g["vip"] ?? "0"
        };

        object SendGift(UserRec u, Dictionary<string, string> f)
        {
            var b = Find(Get(f, "friendId"));
            var g = Gifts.FirstOrDefault(x => (string)x["id"] == Get(f, "giftId")) ?? throw new Fail("Unknown gift");
            if ((string)g["vip"] == "1" && u.vip == 0) throw new Fail("This gift is for VIP players only");
            if ((decimal)g["price_usd"] > 0) throw new Fail("This gift is sold in the store: payment required");
            decimal price = (decimal)g["price"];
            if (price > u.balance) throw new Fail("Not enough chips");
            u.balance -= price;
            b.gifts.Add(new GiftRec { gift_id = int.Parse((string)g["id"]), from = u.id, time = Now });
            var anonymous = Get(f, "anonymous") == "1";
            Queue(b.id, "gift", new { gift = new { id = int.Parse((string)g["id"]), gid = (string)g["id"], name = (string)g["name"], pic = (string)g["pic"] }, receiver = Sender(b), sender = anonymous ? null : Sender(u) });
            return new { giftId = (string)g["id"], price, balance = u.balance };
        }

        object GetPayments(UserRec u, Dictionary<string, string> f) => new
        {
            store = Seed["store"].Select(s => new
            {
                id = (string)s["id"], amount = (string)s["amount"], xp = (string)s["xp"], price = (string)s["price"], price_disc = (string)s["price"], price_ios = (string)s["price"],
                name = (string)s["name"], active = "1", pic = (string)s["icon"] + ".png", icon = (string)s["icon"], vip = "0", vip_store_id = "", code = (string)s["code"], model_id = (string)s["id"]
            }),
            basic = new { giftsLimit = (string)Seed["giftsLimit"] },
            vip = Seed["vip"].Select(s => new
            {
                id = (string)s["id"], amount = (string)s["amount"], xp = (string)s["xp"], price = (string)s["price"], price_disc = (string)s["price"], price_ios = (string)s["price"],
                name = (string)s["name"], active = "1", model_id = (string)s["id"], pic = "vip" + s["vip"] + ".png", icon = "vip" + s["vip"], vip = (string)s["vip"], days = (string)s["days"],
                vip_store_id = (string)s["id"], code = (string)s["code"], description = (string)s["description"]
            }),
            status = Get(f, "platform") ?? "android"
        };

        // ---- clubs ----
        object ClubDetails(UserRec u, Dictionary<string, string> f)
        {
            var c = ClubRec(Get(f, "clubId")) ?? throw new Fail("Unknown club");
            var info = (JObject)c.DeepClone();
            info["users"] = Users.Count(x => x.club == (string)c["id"]).ToString();
            info["is_abstract"] = "0";
            return new { info };
        }

        object ClubUsers(UserRec u, Dictionary<string, string> f)
        {
            var c = ClubRec(Get(f, "clubId")) ?? throw new Fail("Unknown club");
            int.TryParse(Get(f, "page"), out var page); int.TryParse(Get(f, "perPage"), out var per);
            page = Math.Max(page, 1); per = per <= 0 ? 10 : per;
            var members = Users.Where(x => x.club == (string)c["id"]).ToList();
            var byChips = members.OrderByDescending(x => x.balance).ToList();
            var byXp = members.OrderByDescending(x => x.xp).ToList();
            var order = Get(f, "order") == "chips" ? byChips : byXp;
            var lead = Users.FirstOrDefault(x => x.id.ToString() == (string)c["user_id"]);
            return new
            {
                people = order.Skip((page - 1) * per).Take(per).Select(x => new
                {
                    id = x.id.ToString(), name = x.name, photo = x.photo, rank_chips = (byChips.IndexOf(x) + 1).ToString(), rank_xp = (byXp.IndexOf(x) + 1).ToString(),
                    level = x.level.ToString(), experience = x.xp.ToString(), balance = x.balance
                }),
                total = members.Count, page, perPage = per,
                leader = lead == null ? null : new { id = lead.id.ToString(), name = lead.name, photo = lead.photo, level = lead.level.ToString(), experience = lead.xp.ToString(), balance = lead.balance }
            };
        }

        object LeaveClub(UserRec u, Dictionary<string, string> f)
        {
            if (u.club == null || u.club != Get(f, "clubId")) throw new Fail("You are not a member of this club");
            u.club = null;
            return new { clubId = Get(f, "clubId") };
        }

        // ---- 1x1 messages, leaderboards, events ----
        object Pvp(UserRec u, Dictionary<string, string> f)
        {
            var message = JObject.Parse(Get(f, "message") ?? "{}");
            var type = (string)message["type"];
            if (!new[] { "1x1", "1x1_accept", "1x1_refuse", "1x1_ready" }.Contains(type)) throw new Fail("Unknown message type");
            var to = (Get(f, "receivers") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(id => Find(id.Trim())).ToList();
            if (to.Count == 0) throw new Fail("No receivers");
            if (to.Contains(u)) throw new Fail("You cannot play against yourself");
            foreach (var b in to)
            {
                var ev = (JObject)message.DeepClone();
                ev["sender"] = JObject.FromObject(Sender(u));
                Queue(b.id, ev);
            }
            return new { sent = to.Count };
        }

        object Leaderboard(UserRec u, Dictionary<string, string> f)
        {
            var board = Get(f, "board") ?? "world";
            int.TryParse(Get(f, "page"), out var page); int.TryParse(Get(f, "perPage"), out var per);
            page = Math.Max(page, 1); per = per <= 0 ? 10 : per;
            IEnumerable<UserRec> list = Users;
            if (board == "friends" || board == "buddies" || board == "online") list = Users.Where(x => x == u || u.buddies.Contains(x.id));
            if (board == "buddies" || board == "online") list = list.Where(x => x != u && (board == "buddies" || x.Online));
            if (board == "country") list = Users.Where(x => x.country == u.country);
            if (board == "club")
            {
                if (u.club == null) throw new Fail("You are not in a club");
                list = Users.Where(x => x.club == u.club);
            }
            var sorted = list.OrderByDescending(x => x.balance).ToList();
            var pageList = sorted.Skip((page - 1) * per).Take(per).ToList();
            if (board == "buddies" || board == "online")
                return new
                {
                    buddies = pageList.Select(x => new
                    {
                        id = x.id.ToString(), accepted = "1", request = "0", online = x.Online, login = "user" + x.id, name = x.name, photo = x.photo, serverId = "1",
                        gameType = x.roomId == null ? "" : Rooms.First(r => r.roomId == x.roomId).gameType, gameInfo = x.roomId ?? "0", balance = x.balance
                    }),
                    bTotal = sorted.Count, bPage = page, bPerPage = per
                };
            var key = board == "friends" ? "top_chips_friends" : board == "country" ? "top_chips_country" : board == "club" ? "top_chips_club" : "top_chips_world";
            return new JObject
            {
                [key] = JArray.FromObject(pageList.Select(x => new
                {
                    id = x.id, facebook = string.IsNullOrEmpty(x.facebookId) ? "0" : "1", name = x.name, login = "user" + x.id, photo = x.photo, country = x.country, level = x.level.ToString(), balance = x.balance,
                    experience = x.xp.ToString(), rank = (sorted.IndexOf(x) + 1).ToString(), before = (sorted.IndexOf(x) + 1).ToString()
                }))
            };
        }

        object GetEvents(UserRec u, Dictionary<string, string> f)
        {
            u.lastPoll = DateTime.UtcNow;
            Events.TryGetValue(u.id, out var q);
            Events.Remove(u.id);
            return new { events = q ?? new List<JObject>() };
        }
    }
}
