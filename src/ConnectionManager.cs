/*
 * Every call builds its form in Form, which puts the logged-in user's userId and authToken ahead
 * of the call's own name-value pairs, and runs as a Call coroutine. Request adds JSON parsing and
 * the success check, while RequestText hands the raw reply text to the caller. Login must come
 * first: it clears DirectoryHolder.user so its own form goes without credentials, stores the user
 * from the reply, loads the player's data one step at a time and only then starts a Poll
 * coroutine. The shared fields portIndex, loggedIn and pollGeneration tie these together: a call
 * that fails on every port resets portIndex and stops polling, and each new login makes older
 * pollers end. Polled events and push messages both end in DispatchEvent, which updates
 * PlayerHolder, EventManager and the popups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Talks to the game server: POST http://host:port/action with the form fields userId, authToken and
/// the call's own; replies are JSON with the field names of Data.cs. A network error moves on to the
/// server's next port (portIndex); past the last one the ConnectionError popup opens. While logged in
/// the server's events for the player are polled about once a second and handed on by their type.
/// </summary>
public class ConnectionManager : MonoBehaviour
{
    /// <summary>
    /// Event data of OnClubLeave and OnJoinClub; success is false only when the server rejects a
    /// leaveClub request.
    /// </summary>
    public class ClubResponse : EventArgs
    {
        public bool success;

        public ClubResponse(bool success)
        {
            this.success = success;
        }
    }

    /// <summary>
    /// Raised after leaveClub: true once the server agreed and userData.club is already cleared,
    /// false after the server's cause was shown.
    /// </summary>
    public event EventHandler<ClubResponse> OnClubLeave;
    /// <summary>
    /// Raised by GetUserClub only when the club was null before and the reply holds a club object.
    /// </summary>
    public event EventHandler<ClubResponse> OnJoinClub;
    /// <summary>
    /// Raised by GetUserClub after each reply: Success when success is true, Fail otherwise; when
    /// no port answers, neither value is raised.
    /// </summary>
    public event Action<RequestStatus> GetUserDataEvent;

    /// <summary>
    /// Index into the current server's ports; a network error moves it on.
    /// </summary>
    public int portIndex;
    /// <summary>
    /// Seconds waited before each getEvents request; the request's own time comes on top, so rounds
    /// are somewhat further apart than this.
    /// </summary>
    public float pollInterval = 1f;

    /// <summary>
    /// True from the end of a successful login until a new login starts or a call fails on every
    /// port; Poll stops once it is false.
    /// </summary>
    private bool loggedIn;
    /// <summary>
    /// Increased by each successful login; a Poll whose number no longer matches ends after its
    /// current round, so a second login leaves only its own poller running.
    /// </summary>
    private int pollGeneration;

    #region Transport

    /// <summary>
    /// Credentials go first when a user is set; the login form has none because LoginRoutine clears
    /// the user before building it.
    /// </summary>
    private WWWForm Form(params string[] fields)
    {
        WWWForm form = new WWWForm();
        User user = Singleton<DirectoryHolder>.Instance.user;
        if (user != null)
        {
            form.AddField("userId", user.userId.ToString());
            form.AddField("authToken", user.authToken ?? string.Empty);
        }
        // fields are name, value pairs: a trailing name without a value is dropped and a null
        // value is sent as an empty string, so ("page", "2", "order") adds only page=2.
        for (int i = 0; i + 1 < fields.Length; i += 2)
        {
            form.AddField(fields[i], fields[i + 1] ?? string.Empty);
        }
        return form;
    }

    /// <summary>
    /// The server of ApplicationManager.reconnectServerId; the first configured one for 0 or an
    /// unknown id.
    /// </summary>
    private static ConfigurationData.Servers.Server CurrentServer()
    {
        // With no matching id, such as the default 0 when no server has id 0, the first configured
        // server is used.
        List<ConfigurationData.Servers.Server> servers = Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers;
        return servers.Find(s => s.id == Provider.Instance.ApplicationManager.reconnectServerId) ?? servers[0];
    }

    /// <summary>
    /// Sends one request, moving on through the server's ports on network errors; onReply gets the
    /// reply text, onFail runs when no port answered.
    /// </summary>
    private IEnumerator Call(string action, WWWForm form, Action<string> onReply, Action onFail = null)
    {
        // The server is fixed for the whole call, but portIndex is shared by all calls, so a port
        // that failed for one call stays skipped by the next until every port has failed.
        ConfigurationData.Servers.Server server = CurrentServer();
        while (portIndex < server.ports.Count)
        {
            // used remembers the tried port: another call running at the same time may already
            // have moved portIndex on while this one waited, and then it is not moved a second
            // time.
            int used = portIndex;
            WWW www = new WWW("http://" + server.host + ":" + server.ports[used] + "/" + action, form);
            yield return www;
            // Only a transport error counts as a failure here; a reply with success false still
            // goes to onReply.
            if (string.IsNullOrEmpty(www.error))
            {
                onReply(www.text);
                yield break;
            }
            Debug.LogError("[ConnectionManager] " + action + " on port " + server.ports[used] + ": " + www.error);
            if (portIndex == used)
            {
                portIndex++;
            }
        }
        // Every port failed: the next attempt (Reconnect) starts from the first port again.
        portIndex = 0;
        // Losing every port also ends the polling, so no further getEvents requests go out until a
        // new login.
        loggedIn = false;
        // Checked first so that several calls failing together open a single ConnectionError
        // popup.
        if (!Singleton<PopupViewManager>.Instance.ContainPopup(WindowType.ConnectionError))
        {
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ConnectionError);
        }
        // onFail runs after the popup; RequestText passes none, so its callers get no callback at
        // all when every port fails.
        if (onFail != null)
        {
            onFail();
        }
    }

    /// <summary>
    /// For calls whose reply the caller parses itself, such as the leaderboard, club pages, gifts
    /// and news.
    /// </summary>
    private void RequestText(string action, Action<string> onReply, params string[] fields)
    {
        StartCoroutine(Call(action, Form(fields), onReply));
    }

    /// <summary>
    /// Sends and parses the reply; onSuccess gets it when success is true, otherwise onFailure
    /// (default: a message with the server's cause).
    /// </summary>
    private void Request(string action, Action<JObject> onSuccess, Action<JObject> onFailure, params string[] fields)
    {
        RequestText(action, text =>
        {
            JObject reply = Parse(text);
            // Only a success field that reads as true counts; a reply without success, or one that
            // failed to parse, takes the failure path.
            if (reply.Value<bool?>("success") == true)
            {
                onSuccess(reply);
            }
            else if (onFailure != null)
            {
                onFailure(reply);
            }
            else
            {
                // With no onFailure the server's cause is shown, and ShowMessage turns a missing
                // cause into "Error".
                ShowMessage(reply.Value<string>("cause"));
            }
        }, fields);
    }

    /// <summary>
    /// A reply that is not a JSON object becomes a failure with its own cause, so callers never
    /// meet a parse exception.
    /// </summary>
    private static JObject Parse(string text)
    {
        try
        {
            return JObject.Parse(text);
        }
        catch (JsonException)
        {
            return new JObject { ["success"] = false, ["cause"] = "Bad reply from the server" };
        }
    }

    private static void ShowMessage(string text)
    {
        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, text ?? "Error");
    }

    /// <summary>
    /// 0 until the getUserInfo step of LoginRoutine has filled userInfo.
    /// </summary>
    private static int MyId
    {
        get { return Singleton<PlayerHolder>.Instance.userInfo != null ? Singleton<PlayerHolder>.Instance.userInfo.id : 0; }
    }

    /// <summary>
    /// Invariant culture keeps a dot as the decimal point on every device locale, so 12.5 is sent
    /// as "12.5", never "12,5".
    /// </summary>
    private static string Money(decimal value)
    {
        return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    #endregion

    #region Login, data and polling

    /// <summary>
    /// Guest login with the device id kept in PlayerPrefs, then user data, user info, achievements
    /// and rooms; starts polling the events.
    /// </summary>
    public void Login(Action<bool> onDone)
    {
        StartCoroutine(LoginRoutine(onDone));
    }

    private IEnumerator LoginRoutine(Action<bool> onDone)
    {
        // Any running Poll ends at its next check; polling only restarts when this login succeeds.
        loggedIn = false;
        // The device id is made once and then reused, so each guest login from this device sends
        // the same deviceId.
        if (!PlayerPrefs.HasKey("deviceId"))
        {
            PlayerPrefs.SetString("deviceId", Guid.NewGuid().ToString("N"));
        }
        // LoginType 2 matches the loginType field sent with the request below.
        PlayerPrefs.SetInt("LoginType", 2);
        ConfigurationData.Servers.Server server = CurrentServer();
        // Clearing the user keeps the old userId and authToken out of the login form and leaves no
        // user behind if the login fails.
        Singleton<DirectoryHolder>.Instance.user = null;

        JObject reply = null;
        bool failed = false;
        WWWForm form = Form("deviceId", PlayerPrefs.GetString("deviceId"), "loginType", "2", "serverId", server.id.ToString());
        // Call sets reply through onReply or failed through onFail; yielding on the nested
        // coroutine waits until one of them has run.
        yield return StartCoroutine(Call("login", form, text => reply = Parse(text), () => failed = true));
        // A network failure has already opened ConnectionError inside Call; LoginStep opens it
        // with the server's cause for a reply whose success is not true.
        if (failed || !LoginStep(reply))
        {
            onDone(false);
            yield break;
        }
        // The login reply itself is the User, whose userId and authToken Form adds to every later
        // request.
        Singleton<DirectoryHolder>.Instance.user = reply.ToObject<User>();

        // The user info comes first: the user data collects the day's bonus, whose chips are added
        // here and whose level and xp DailyBonus takes over.
        string[] actions = { "getUserInfo", "getUserData", "getAchievements", "getRooms" };
        // Each step's reply replaces reply; the first failing step ends the login, keeping
        // whatever the steps before it stored.
        foreach (string action in actions)
        {
            yield return StartCoroutine(Call(action, Form(), text => reply = Parse(text), () => failed = true));
            if (failed || !LoginStep(reply))
            {
                onDone(false);
                yield break;
            }
            switch (action)
            {
                case "getUserData":
                    UseData data = reply.ToObject<UseData>();
                    Singleton<DirectoryHolder>.Instance.userData = data;
                    if (data.bonuses != null && data.bonuses.daily_bonus != null && data.bonuses.daily_bonus.collected != null)
                    {
                        // For example a Balance of 1000 and a collected amount of 500 give
                        // UpdateBallance(1500).
                        Provider.Instance.EventManager.UpdateBallance(Singleton<PlayerHolder>.Instance.Balance + data.bonuses.daily_bonus.collected.amount);
                    }
                    break;
                case "getUserInfo":
                    Singleton<PlayerHolder>.Instance.userInfo = reply.ToObject<UserInfo>();
                    break;
                case "getAchievements":
                    Singleton<DirectoryHolder>.Instance.achievements = reply.ToObject<Achievements>();
                    break;
                // The default case is getRooms, the last action in the array; any action added
                // there needs its own case, or its reply would be stored as the rooms.
                default:
                    Singleton<DirectoryHolder>.Instance.rooms = reply.ToObject<CurrentRooms>();
                    break;
            }
        }
        // Code reading gameInfo.players then finds an empty list rather than null; a game info
        // already present is kept.
        if (Singleton<PlayerHolder>.Instance.gameInfo == null)
        {
            Singleton<PlayerHolder>.Instance.gameInfo = new GameInfo { players = new List<RoomUser>() };
        }
        loggedIn = true;
        // The generation is increased before the new Poll starts, so a poll of an earlier login
        // ends at its next check.
        StartCoroutine(Poll(++pollGeneration));
        onDone(true);
    }

    private static bool LoginStep(JObject reply)
    {
        if (reply != null && reply.Value<bool?>("success") == true)
        {
            return true;
        }
        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ConnectionError, WindowState.Null, reply != null ? reply.Value<string>("cause") : string.Empty);
        return false;
    }

    public void GetRooms(Action onDone)
    {
        // On a failed reply the server's cause is shown and onDone is not called; onDone may be
        // null.
        Request("getRooms", reply =>
        {
            Singleton<DirectoryHolder>.Instance.rooms = reply.ToObject<CurrentRooms>();
            if (onDone != null)
            {
                onDone();
            }
        }, null);
    }

    /// <summary>
    /// board: friends, country, world, club, buddies or online; page is 1-based.
    /// </summary>
    public void GetLeaderboard(string board, int page, int perPage, Action<string> onReply)
    {
        // The reply text goes to onReply unparsed, so a reply with success false reaches it too.
        RequestText("leaderboard", onReply, "board", board, "page", page.ToString(), "perPage", perPage.ToString());
    }

    /// <summary>
    /// The wait comes before each request, so the first getEvents goes out pollInterval seconds
    /// after the login; the check after the wait catches a login failure or newer login that
    /// happened meanwhile.
    /// </summary>
    private IEnumerator Poll(int generation)
    {
        while (loggedIn && generation == pollGeneration)
        {
            yield return new WaitForSeconds(pollInterval);
            if (!loggedIn || generation != pollGeneration)
            {
                yield break;
            }
            JObject reply = null;
            // No onFail is given: when every port fails, the popup opens, loggedIn turns false,
            // reply stays null and the loop ends.
            yield return StartCoroutine(Call("getEvents", Form(), text => reply = Parse(text)));
            // A reply without an events array, including one that failed to parse, is skipped
            // until the next round.
            JArray events = reply != null ? reply["events"] as JArray : null;
            if (events == null)
            {
                continue;
            }
            foreach (JObject ev in events)
            {
                // Each event is handled in its own try, so one that throws, for example on a
                // missing field, is logged and the rest still run.
                try
                {
                    DispatchEvent(ev);
                }
                catch (Exception e)
                {
                    Debug.LogError("[ConnectionManager] event " + ev + ": " + e);
                }
            }
        }
    }

    #endregion

    #region Events from the server

    /// <summary>
    /// Hands one event (its "type" plus its data) on, as a polled one.
    /// </summary>
    public void DispatchEvent(JObject ev)
    {
        // A null or unknown type reaches the default case and is only logged.
        string type = ev.Value<string>("type");
        EventManager events = Provider.Instance.EventManager;
        PlayerHolder holder = Singleton<PlayerHolder>.Instance;
        // sender is null when the field is missing or is not a JSON object.
        JObject sender = ev["sender"] as JObject;
        switch (type)
        {
            case "balance":
                events.UpdateBallance(ev.Value<decimal>("balance"));
                break;
            case "user_balance":
                events.UserBallanseUpdate(ev.Value<string>("userId"), ev.Value<decimal>("amount"));
                break;
            case "chips":
                {
                    // A chips event updates both: balance 1500 and amount 500 give
                    // UpdateBallance(1500) and UserBallanseUpdate with the player's own id and
                    // 500.
                    Notification_Chips chips = ev.ToObject<Notification_Chips>();
                    events.UpdateBallance(chips.balance);
                    events.UserBallanseUpdate(MyId.ToString(), chips.amount);
                }
                break;
            case "gift":
                {
                    Notification_Gift gift = ev.ToObject<Notification_Gift>();
                    // The gift joins the cached profile only when that profile is the player's
                    // own; it is stamped with the current UTC time in Unix seconds, and a gift
                    // without sender gets an empty sender with id "0".
                    if (holder.userProfile != null && holder.userProfile.info != null && holder.userProfile.info.id == MyId && holder.userProfile.gifts != null)
                    {
                        holder.userProfile.gifts.Add(new UserProfile.Gifts
                        {
                            gift_id = gift.gift.id,
                            time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                            sender = gift.sender == null ? new UserProfile.Gifts.Sender { name = string.Empty, photo = string.Empty, id = "0" }
                                : new UserProfile.Gifts.Sender { name = gift.sender.name, photo = gift.sender.photo, id = gift.sender.id }
                        });
                    }
                    // The message is shown in every case, naming "Somebody" for a gift without
                    // sender.
                    ShowMessage((gift.sender != null ? gift.sender.name : "Somebody") + " sent you a gift: " + gift.gift.name);
                }
                break;
            case "vip":
                {
                    Notification_GetVip vip = ev.ToObject<Notification_GetVip>();
                    // vip.id is a string compared with MyId as text; the player's own vip is
                    // stored as an int, while listeners get the string.
                    if (vip.id == MyId.ToString())
                    {
                        holder.userInfo.vip = int.Parse(vip.vip);
                    }
                    events.UserVipUpdate(vip.id, vip.vip);
                }
                break;
            case "buddy_request":
                ShowMessage(ev.ToObject<Notification_BuddyRequest>().sender.name + " wants to be your buddy");
                break;
            case "buddy_response":
                {
                    // The receiver is the player who accepted: both are marked as buddies, then
                    // the player is told.
                    Sender receiver = ev.ToObject<Notification_BuddyRequest_Response>().receiver;
                    events.BuddyStateUpdate(receiver.id, MyId.ToString(), true);
                    ShowMessage(receiver.name + " is your buddy now");
                }
                break;
            case "buddy_delete":
                events.BuddyStateUpdate(sender.Value<string>("id"), MyId.ToString(), false);
                break;
            case "message":
                {
                    IncommingMessage message;
                    // The message name is matched to IncommingMessage ignoring case, and an
                    // unknown name drops the event without a log; a missing amount or raiseAmount
                    // becomes 0.
                    if (Enum.TryParse(ev.Value<string>("message"), true, out message))
                    {
                        MessageData data = new MessageData(message, ev.Value<int>("userId"), ev.Value<decimal?>("amount") ?? 0, ev.Value<decimal?>("raiseAmount") ?? 0);
                        data.text = ev.Value<string>("text");
                        events.NewMessage(data);
                    }
                }
                break;
            case "jackpot":
                events.GetJackpot(ev.Value<string>("amount"));
                break;
            case "jackpot_winner":
                {
                    // The popup reads name, combination, amount and photo in this order, followed
                    // by any card names.
                    List<string> msg = new List<string> { ev.Value<string>("name"), ev.Value<string>("combination"), ev.Value<string>("amount"), ev.Value<string>("photo") };
                    // Card sprites come from the room's deck, so outside a room no card names are passed.
                    if (ev["cards"] is JArray && RoomGameManager.Instance != null)
                    {
                        msg.AddRange(ev["cards"].ToObject<string[]>());
                    }
                    Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.JackpotWinner, WindowState.Null, msg.ToArray());
                }
                break;
            case "xp":
                // The level comes first and the xp second, both read as ints.
                holder.UpdateLevel(new GetXP(ev.Value<int>("level"), ev.Value<int>("xp")));
                break;
            case "sng_winner":
                {
                    SitNGoWinner winner = new SitNGoWinner(ev.Value<string>("amount"), ev.Value<string>("balance"), ev.Value<string>("playerId"), ev.Value<string>("name"),
                        ev.Value<string>("gameId"), ev.Value<string>("roomId"), ev.Value<string>("experience"), ev.Value<int>("place"), ev.Value<string>("photo"));
                    decimal balance;
                    // Only the player's own win sets the balance, and only when balance parses as
                    // an invariant number such as "1234.50"; other text leaves the balance as it
                    // is.
                    if (winner.playerId == MyId.ToString() && decimal.TryParse(winner.balance, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out balance))
                    {
                        events.UpdateBallance(balance);
                    }
                    // Every winner is queued in PlayerHolder, the player's own or not.
                    holder.AddSNGWinner(winner);
                    // An open winner window stays until the player closes it (that opens the next).
                    if (!Singleton<PopupViewManager>.Instance.ContainPopup(WindowType.SNGWinner))
                    {
                        Singleton<PopupViewManager>.Instance.OpenNextWinner();
                    }
                }
                break;
            case "1x1":
                // A sender that AntiSpamManager blocks gets no popup; otherwise the popup gets the
                // sender's photo, the player's photo, the aaid and the sender's id, in this order.
                if (!Provider.Instance.AntiSpamManager.BlockPvPAntispam(sender.Value<string>("id")))
                {
                    Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.PvPGameRequest, WindowState.Null,
                        sender.Value<string>("photo"), holder.userInfo.photo, ev.Value<string>("aaid"), sender.Value<string>("id"));
                }
                break;
            case "1x1_accept":
                // The inviter's waiting popup closes before StartPvpRoom creates the room.
                Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType(WindowType.PvPGameRequest_Wait);
                StartPvpRoom(sender.Value<string>("id"), sender.Value<string>("name"), ev.Value<string>("aaid"));
                break;
            case "1x1_refuse":
                Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType(WindowType.PvPGameRequest_Wait);
                Singleton<PlayerHandler>.Instance.ViewPvPDecline(sender.Value<string>("photo"));
                break;
            case "1x1_ready":
                // The invited player joins the room named in the ready message without a password;
                // a missing gameType means "poker".
                GetJoinRoom(ev.Value<string>("roomId"), string.Empty, ev.Value<string>("gameType") ?? "poker");
                break;
            default:
                Debug.Log("[ConnectionManager] unhandled event " + ev);
                break;
        }
    }

    #endregion

    #region Rooms

    /// <summary>
    /// All values go as text; on success the CreateRoom popup closes and the room list reloads
    /// through RoomsViewManager when one exists, otherwise through GetRooms; a failure shows the
    /// cause and leaves the popup open.
    /// </summary>
    public void CreateRoom(string name, string smallBet, string maxPlayers, string speed, string password)
    {
        Request("createRoom", reply =>
        {
            Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType(WindowType.CreateRoom);
            if (SingletonCustom<RoomsViewManager>.Instance != null)
            {
                SingletonCustom<RoomsViewManager>.Instance.RefrashRoom();
            }
            else
            {
                GetRooms(null);
            }
        }, null, "name", name, "smallBet", smallBet, "maxPlayers", maxPlayers, "speed", speed, "password", password);
    }

    /// <summary>
    /// The inviter's side of an accepted 1x1: a two-seat room, the ready message to the other
    /// player, then the room.
    /// </summary>
    private void StartPvpRoom(string senderId, string senderName, string aaid)
    {
        PlayerHolder holder = Singleton<PlayerHolder>.Instance;
        // The 1x1 room takes the first configured bet and the first speed, so both lists need at
        // least one entry.
        var configuration = Singleton<ConfigurationData>.Instance.pokerConfiguration;
        Request("createRoom", reply =>
        {
            if (string.IsNullOrEmpty(holder.gameType))
            {
                holder.gameType = "poker";
            }
            // After SetPvpRoomData, pvpRoomData holds the receivers and the ready message sent
            // below, whose roomId and gameType are also used to join.
            holder.SetPvpRoomData(senderId, aaid, senderName, reply.Value<string>("roomId"));
            // The ready message and the join are not chained: GetJoinRoom starts without waiting
            // for the pvp reply.
            Request("pvp", sent => { }, null, "receivers", string.Join(",", holder.pvpRoomData.receivers), "message", JsonConvert.SerializeObject(holder.pvpRoomData.message));
            GetJoinRoom(holder.pvpRoomData.message.roomId, string.Empty, holder.pvpRoomData.message.gameType);
        }, null, "name", holder.userInfo.userName + " VS " + senderName, "smallBet", Money(configuration.bets.bets[0].value), "maxPlayers", "2",
            "speed", configuration.speeds.speeds[0].value.ToString(), "password", string.Empty, "pvp", "1");
    }

    public void GetJoinRoom(string roomId, string password, string type)
    {
        // On failure the simple loader closes and SitDownError shows the server's cause; the scene
        // stays as it is.
        Request("joinRoom", reply =>
        {
            PlayerHolder holder = Singleton<PlayerHolder>.Instance;
            holder.roomInfo = reply["roomInfo"].ToObject<RoomInfo>();
            holder.gameInfo = reply["gameInfo"].ToObject<GameInfo>();
            holder.gameType = holder.roomInfo.gameType;
            // userState starts at None and becomes SitIn only after SitDown succeeds.
            holder.userState = UserState.None;
            // A "sitngo" gameType gives SitnGo; any other value gives Cash.
            Provider.Instance.ApplicationManager.currentRoom = holder.roomInfo.gameType == "sitngo" ? CurrentRoom.SitnGo : CurrentRoom.Cash;
            Provider.Instance.ApplicationManager.state = ApplicationState.Room;
            Provider.Instance.ApplicationManager.SendSimpleLoader(false, string.Empty);
            Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType(WindowType.JoinPrivateRoom);
            SceneManager.LoadScene("Room");
        }, reply =>
        {
            Provider.Instance.ApplicationManager.SendSimpleLoader(false, string.Empty);
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.SitDownError, WindowState.Null, reply.Value<string>("cause"));
        }, "roomId", roomId, "password", password, "type", type);
    }

    public void GetLeaveRoom()
    {
        // The player goes back to the lobby whether or not the server agreed; only a successful
        // reply also sets the balance.
        Request("leaveRoom", reply =>
        {
            BackToLobby();
            Provider.Instance.EventManager.UpdateBallance(reply.Value<decimal>("balance"));
        }, reply => BackToLobby());
    }

    private void BackToLobby()
    {
        PlayerHolder holder = Singleton<PlayerHolder>.Instance;
        // The same empty game info that LoginRoutine sets, replacing the room's.
        holder.gameInfo = new GameInfo { players = new List<RoomUser>() };
        holder.userState = UserState.None;
        Provider.Instance.ApplicationManager.state = ApplicationState.Lobby;
        SceneManager.LoadScene("Lobby");
    }

    public void SitDown(decimal amount, int place)
    {
        // On success the server's game info replaces the holder's, the player becomes SitIn and
        // the returned balance is set; a failure opens SitDownError with the cause.
        Request("sitDown", reply =>
        {
            Singleton<PlayerHolder>.Instance.gameInfo = reply["gameInfo"].ToObject<GameInfo>();
            Singleton<PlayerHolder>.Instance.userState = UserState.SitIn;
            Provider.Instance.EventManager.UpdateBallance(reply.Value<decimal>("balance"));
        }, SitDownError, "amount", Money(amount), "place", place.ToString());
    }

    public void Rebuy(decimal amount)
    {
        // Unlike SitDown, userState is left as it is.
        Request("rebuy", reply =>
        {
            Singleton<PlayerHolder>.Instance.gameInfo = reply["gameInfo"].ToObject<GameInfo>();
            Provider.Instance.EventManager.UpdateBallance(reply.Value<decimal>("balance"));
        }, SitDownError, "amount", Money(amount));
    }

    /// <summary>
    /// Sit-out on or off for the player's seat (RoomGameManager.SetSitOut); the seat's state.status
    /// becomes "sitout" or "waiting".
    /// </summary>
    public void SitOut(bool sitOut)
    {
        // status is "1" to sit out and "0" to come back; a failure is only logged, so the local
        // game info stays as it was.
        Request("sitOut", reply =>
        {
            Singleton<PlayerHolder>.Instance.gameInfo = reply["gameInfo"].ToObject<GameInfo>();
            Provider.Instance.EventManager.UpdateBallance(reply.Value<decimal>("balance"));
        }, reply => Debug.LogError("[ConnectionManager] sitOut: " + reply.Value<string>("cause")), "status", sitOut ? "1" : "0");
    }

    private static void SitDownError(JObject reply)
    {
        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.SitDownError, WindowState.Null, reply.Value<string>("cause"));
    }

    #endregion

    #region 1x1

    public void PvpRequest(string[] receivers, Message message)
    {
        // Each receiver is recorded in AntiSpamManager before the request goes out, even when the
        // request then fails.
        foreach (string receiver in receivers)
        {
            Provider.Instance.AntiSpamManager.AddToMyPvpRequestList(receiver);
        }
        // receivers go as one comma-separated field, so ids 5 and 9 become "5,9", and the message
        // as JSON text; a failure closes the waiting popup and shows the cause.
        Request("pvp", reply => { }, reply =>
        {
            Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType(WindowType.PvPGameRequest_Wait);
            ShowMessage(reply.Value<string>("cause"));
        }, "receivers", string.Join(",", receivers), "message", JsonConvert.SerializeObject(message));
    }

    public void ProposalAccepted(string[] receivers, Message message)
    {
        // Without onFailure, a rejected acceptance shows the server's cause.
        Request("pvp", reply => { }, null, "receivers", string.Join(",", receivers), "message", JsonConvert.SerializeObject(message));
    }

    public void ProposalRefused(string[] receivers, Message message)
    {
        // A refusal that the server rejects is only logged, without a popup.
        Request("pvp", reply => { }, reply => Debug.Log("[ConnectionManager] refuse: " + reply.Value<string>("cause")),
            "receivers", string.Join(",", receivers), "message", JsonConvert.SerializeObject(message));
    }

    #endregion

    #region Profile and buddies

    public void GetProfile()
    {
        LoadProfile(MyId);
    }

    public void GetUserProfile(int userId)
    {
        LoadProfile(userId);
    }

    /// <summary>
    /// PlayerHolder.userProfile from the reply, then ProfileRoot: ProFile for the player's own,
    /// Profile_Player (and the message receiver) for another player's.
    /// </summary>
    private void LoadProfile(int userId)
    {
        // The request loader opens here, and only the failure path closes it in this method.
        Singleton<PopupViewManager>.Instance.OpenRequestLoader(true);
        Request("getProfile", reply =>
        {
            PlayerHolder holder = Singleton<PlayerHolder>.Instance;
            holder.userProfile = reply.ToObject<UserProfile>();
            // The id compared with MyId chooses the window: the player's own profile or another
            // player's.
            if (userId == MyId)
            {
                Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ProfileRoot, WindowState.ProFile);
            }
            else
            {
                // ChangeMessageReciver runs only for another player's profile, after userProfile
                // has been replaced.
                holder.ChangeMessageReciver();
                Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ProfileRoot, WindowState.Profile_Player);
            }
        }, reply =>
        {
            Singleton<PopupViewManager>.Instance.OpenRequestLoader(false);
            ShowMessage(reply.Value<string>("cause"));
        }, "profileId", userId.ToString());
    }

    public void UpdateProfile(string name)
    {
        Request("updateProfile", reply =>
        {
            CurrentUserInfo player = reply["player"].ToObject<CurrentUserInfo>();
            // The reply's name replaces userInfo.userName, and the cached profile's name too when
            // that profile has the same id.
            Singleton<PlayerHolder>.Instance.userInfo.userName = player.name;
            UserProfile profile = Singleton<PlayerHolder>.Instance.userProfile;
            if (profile != null && profile.info != null && profile.info.id == player.id)
            {
                profile.info.name = player.name;
            }
        }, null, "name", name);
    }

    public void SendBuddyRequest(string buddyId)
    {
        Request("buddyRequest", reply =>
        {
            // accepted 1 marks both players as buddies at once; any other value, or none, only
            // confirms that the request went out.
            if (reply.Value<int>("accepted") == 1)
            {
                Provider.Instance.EventManager.BuddyStateUpdate(buddyId, MyId.ToString(), true);
                ShowMessage("You are buddies now!");
            }
            else
            {
                ShowMessage("Buddy request sent!");
            }
        }, null, "buddyId", buddyId);
    }

    public void SendBuddyDelete(string buddyId)
    {
        // Only a successful reply clears the buddy state; a failure shows the cause.
        Request("buddyDelete", reply => Provider.Instance.EventManager.BuddyStateUpdate(buddyId, MyId.ToString(), false), null, "buddyId", buddyId);
    }

    public void BragToFriend(string friendId)
    {
        Request("brag", reply =>
        {
            BragResponceObject brag = reply.ToObject<BragResponceObject>();
            // For example rank 3 and level 7 read "you are #3, level 7!" after the friend's name.
            ShowMessage("You bragged to " + brag.friend_data.name + ": you are #" + brag.my_data.rank + ", level " + brag.my_data.level + "!");
        }, null, "friendId", friendId);
    }

    #endregion

    #region Chips, gifts, payments, bonuses

    public void GetChipsLimit(Action<string> onReply, string friendId)
    {
        RequestText("chipsLimit", onReply, "friendId", friendId);
    }

    public void SendChips(string friendId)
    {
        Request("sendChips", reply =>
        {
            // balance is the player's new total, and amount goes to the friend's id through
            // UserBallanseUpdate.
            Provider.Instance.EventManager.UpdateBallance(reply.Value<decimal>("balance"));
            Provider.Instance.EventManager.UserBallanseUpdate(friendId, reply.Value<decimal>("amount"));
        }, null, "friendId", friendId);
    }

    public void GetAvailableGifts(Action<string> onReply)
    {
        RequestText("getGifts", onReply);
    }

    public void SendGift(string friendId, string giftId, string anonymous)
    {
        // anonymous is passed through as given text; the balance changes only on success.
        Request("sendGift", reply =>
        {
            Provider.Instance.EventManager.UpdateBallance(reply.Value<decimal>("balance"));
            ShowMessage("Your gift has been sent!");
        }, null, "friendId", friendId, "giftId", giftId, "anonymous", anonymous);
    }

    /// <summary>
    /// Fills InAppManager.inApSettings; an open chips shop fills itself again (after the store is
    /// initialized, when it is not yet).
    /// </summary>
    public void GetPayments(string platform)
    {
        Request("getPayments", reply =>
        {
            Provider.Instance.InAppManager.inApSettings = reply.ToObject<InappSettings>();
            // Init runs only after the settings are stored, so the store starts with them; later
            // calls only refresh a shop that is active in the hierarchy.
            if (!Provider.Instance.InAppManager.IsInitialized())
            {
                Provider.Instance.InAppManager.Init();
            }
            else if (ChipsShop.Instance != null && ChipsShop.Instance.gameObject.activeInHierarchy)
            {
                ChipsShop.Instance.InitChipsPage();
            }
        }, null, "platform", platform);
    }

    /// <summary>
    /// Asks the server to verify a purchase receipt; a verified one brings the new balance.
    /// </summary>
    public void VerifyPayment(string code, string receipt, string receiverId)
    {
        // Only a verified receipt changes the balance; a rejected one shows the server's cause.
        Request("verifyPayment", reply => Provider.Instance.EventManager.UpdateBallance(reply.Value<decimal>("balance")), null,
            "code", code, "receipt", receipt, "receiverId", receiverId);
    }

    public void GetJackpotValue()
    {
        // The amount is passed on as text; a failure is only logged.
        Request("getJackpot", reply => Provider.Instance.EventManager.GetJackpot(reply.Value<string>("amount")),
            reply => Debug.LogError("[ConnectionManager] jackpot: " + reply.Value<string>("cause")));
    }

    /// <summary>
    /// Collects the time bonus when it is ready; timeBonusDate tells when the next one is.
    /// </summary>
    public void GetUserTimeBonus()
    {
        // Used for both outcomes: a reply without bonus gives 0 seconds, so the next bonus is due
        // now, and seconds 3600 set timeBonusDate one hour after the local time; the cached time
        // bonus is marked not ready.
        Action<JObject> setNext = reply =>
        {
            int seconds = reply["bonus"] != null ? reply["bonus"].Value<int>("seconds") : 0;
            Singleton<PlayerHolder>.Instance.timeBonusDate = DateTime.Now.AddSeconds(seconds);
            UseData data = Singleton<DirectoryHolder>.Instance.userData;
            if (data != null && data.bonuses != null && data.bonuses.time_bonus != null)
            {
                data.bonuses.time_bonus.ready = false;
                data.bonuses.time_bonus.seconds = seconds;
            }
        };
        // Only a successful collection also sets the balance; a reply saying the bonus is not
        // ready still refreshes the waiting time.
        Request("timeBonus", reply =>
        {
            setNext(reply);
            Provider.Instance.EventManager.UpdateBallance(reply.Value<decimal>("balance"));
        }, setNext);
    }

    #endregion

    #region Clubs

    public void GetClubDetails(Action<string> onReply, string clubId)
    {
        RequestText("clubDetails", onReply, "clubId", clubId);
    }

    public void GetClubUsers(Action<string> onReply, string page, string order, string clubId, string perPage)
    {
        // page, order and perPage go as the given text, in the form field order of this call.
        RequestText("clubUsers", onReply, "page", page, "order", order, "clubId", clubId, "perPage", perPage);
    }

    public void LeaveClub(string clubId)
    {
        Request("leaveClub", reply =>
        {
            // userData.club is cleared before OnClubLeave, so listeners already see the player
            // without a club.
            Singleton<DirectoryHolder>.Instance.userData.club = null;
            if (OnClubLeave != null)
            {
                OnClubLeave(this, new ClubResponse(true));
            }
        }, reply =>
        {
            ShowMessage(reply.Value<string>("cause"));
            if (OnClubLeave != null)
            {
                OnClubLeave(this, new ClubResponse(false));
            }
        }, "clubId", clubId);
    }

    /// <summary>
    /// Reloads userData.club; a club that appeared raises OnJoinClub.
    /// </summary>
    public void GetUserClub()
    {
        Request("getUserClub", reply =>
        {
            UseData data = Singleton<DirectoryHolder>.Instance.userData;
            // joined is worked out before the club is replaced, so only a change from no club to a
            // club raises OnJoinClub; a reply without a club object sets club to null.
            bool joined = data.club == null && reply["club"] is JObject;
            data.club = reply["club"] is JObject ? reply["club"].ToObject<Club>() : null;
            if (joined && OnJoinClub != null)
            {
                OnJoinClub(this, new ClubResponse(true));
            }
            if (GetUserDataEvent != null)
            {
                GetUserDataEvent(RequestStatus.Success);
            }
        }, reply =>
        {
            if (GetUserDataEvent != null)
            {
                GetUserDataEvent(RequestStatus.Fail);
            }
        });
    }

    #endregion

    #region Other

    public void GetNews(Action<string> onReply)
    {
        RequestText("getNews", onReply);
    }

    public void SendSupportTicket(string details, string category, string email)
    {
        // Without onFailure, a rejected ticket shows the server's cause instead of the thanks.
        Request("supportTicket", reply => ShowMessage("Thank you! Your message has been sent."), null, "details", details, "category", category, "email", email);
    }

    public void VolumeRequest(bool on)
    {
        // on sends "100" and off sends "0"; a failure is only logged.
        Request("volume", reply => { }, reply => Debug.LogError("[ConnectionManager] volume: " + reply.Value<string>("cause")), "volume", on ? "100" : "0");
    }

    #endregion
}
