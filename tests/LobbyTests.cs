/*
 * These tests drive the lobby scene against the test server: the room list and refresh, filters
 * and sort headers, the create-room and join-room windows, choosing a server and reconnecting, and
 * the lobby's wheels and menus. The constructor makes BuildLobby the builder for scene 1.
 * BuildLobby wires the lobby components and stores the clickable controls in ui under short keys,
 * so tests can reach them without searching the scene. Shown is the main probe: it runs a frame
 * and returns the room names as one comma-joined string in display order. Tests that need more
 * windows or objects register them with Window, or add to Scenes[1] with +=, before calling
 * StartGame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Room list, creating and joining a room, servers, lobby motion.</summary>
public class LobbyTests : GameTest
{
    /// <summary>
    /// Each string is the room names, in server order, that the list shows under one speed tab.
    /// Tests compare Shown() with them directly or append names, as in Slow + ",Zeta" for a room
    /// added later.
    /// </summary>
    const string Fast = "High Rollers,Full Table,Heads Up", Slow = "Beginners,Friends Only,Sit&Go 5,Night Owls";
    /// <summary>
    /// BuildLobby sets this again whenever scene 1 is built. The server test compares it with an
    /// earlier reference to tell that the lobby was rebuilt after a reconnect.
    /// </summary>
    RoomsViewManager rooms;
    InitSelectedSpeed speeds;
    /// <summary>
    /// Keys are the header names ("id", "name", "players", "buyIn"), the filter idents "Empty" and
    /// "Full", "count0" and "count2", the speed names "Fast" and "Slow", "sortSpeed" and "refresh".
    /// Tests cast entries back to their concrete type when they need its fields.
    /// </summary>
    readonly Dictionary<string, Component> ui = new Dictionary<string, Component>();

    public LobbyTests()
    {
        // Plain assignment replaces any builder already stored for scene 1. Tests that need extra
        // objects use += afterwards, so their additions run after BuildLobby.
        Scenes[1] = BuildLobby;
    }

    void BuildLobby()
    {
        Transform root = Go("Lobby").transform;
        // The room line is built inactive and turned into the prefab. Its Text children come in
        // the order name, players, stakes, buyIn, and the first test reads the first three in that
        // order.
        GameObject line = Go("RoomLine", null, false);
        line.AddComponent<LoadRoom>();
        foreach (string n in new[] { "name", "players", "stakes", "buyIn" }) Add<Text>(n, line.transform);
        // The manager and speed objects start inactive and are switched on only after every field
        // below is assigned. Their startup code therefore sees filled references rather than
        // nulls.
        GameObject manager = Go("Rooms", root, false), speed = Go("Speeds", root, false);
        rooms = manager.AddComponent<RoomsViewManager>();
        rooms.roomLine = EngineHost.MakePrefab(line);
        rooms.content = Go("Content", root).transform;
        // One InitSelectedSpeed instance is both the manager's speed controller and the speeds
        // field. This lets the filter test check which of its two buttons is active.
        rooms.speedbuttonController = speeds = speed.AddComponent<InitSelectedSpeed>();
        speeds.buttons = new List<GameObject> { Go("Fast", speed.transform), Go("Slow", speed.transform) };
        manager.SetActive(true);
        speed.SetActive(true);
        Transform headers = Go("Headers", root).transform;
        ui["id"] = Button<CheckByID>("id", headers);
        ui["name"] = Button<CheckListBuyName>("name", headers);
        ui["players"] = Button<SortByPlayers>("players", headers);
        // The buy-in header needs an InitBuyIn on its own object, assigned to initBets, before it
        // goes into ui.
        SortByByIn buyIn = Button<SortByByIn>("buyIn", headers);
        buyIn.initBets = buyIn.gameObject.AddComponent<InitBuyIn>();
        ui["buyIn"] = buyIn;
        // One filter is made for each ident, and each is backed by a Toggle that starts on. Empty
        // and full rooms therefore stay listed until a test turns a toggle off and clicks the
        // filter.
        foreach (CheckEmptyRoom.Ident id in new[] { CheckEmptyRoom.Ident.Empty, CheckEmptyRoom.Ident.Full })
        {
            CheckEmptyRoom check = Add<CheckEmptyRoom>(id.ToString(), root);
            check.ident = id;
            check.control = check.gameObject.AddComponent<Toggle>();
            check.control.isOn = true;
            ui[id.ToString()] = check;
        }
        // The count buttons sit under a menu that CloseCurrentMenu closes. After "count2" is
        // clicked the menu is inactive, so the test reactivates it by hand before clicking
        // "count0".
        GameObject menu = Go("CountMenu", root);
        menu.AddComponent<CloseCurrentMenu>().currentMenu = menu;
        // The assignment in parentheses stores the button in ui and passes the same object on, so
        // playerInRoom is set to 0 for "count0" and to 2 for "count2".
        foreach (int n in new[] { 0, 2 }) (ui["count" + n] = Button<CheckPlayerCount>("count" + n, menu.transform)).GetComponent<CheckPlayerCount>().playerInRoom = n;
        // The same store-then-configure pattern is used for the speed buttons, keyed by the enum
        // name.
        foreach (Speed s in new[] { Speed.Fast, Speed.Slow }) (ui[s.ToString()] = Button<CheckSpeedPlayer>(s.ToString(), root)).GetComponent<CheckSpeedPlayer>().speed = s;
        // SortBuySpeed keeps its two text meshes in non-public fields, so Set fills them while the
        // object is still inactive.
        GameObject sort = Go("SortBySpeed", root, false);
        sort.AddComponent<tk2dUIItem>();
        WelviTix.SortBuySpeed sortSpeed = sort.AddComponent<WelviTix.SortBuySpeed>();
        Set(sortSpeed, "slowText", Add<tk2dTextMesh>("slow", sort.transform));
        Set(sortSpeed, "fastText", Add<tk2dTextMesh>("fast", sort.transform));
        sort.SetActive(true);
        ui["sortSpeed"] = sortSpeed;
        ui["refresh"] = Add<RefrashRoom>("Refresh", root);
    }

    /// <summary>
    /// A frame is run first so that the list reflects any click, filter or fetched data. Then the
    /// first Text under each content child, which is the room name, is joined in child order. For
    /// example, the fast rooms give "High Rollers,Full Table,Heads Up".
    /// </summary>
    string Shown()
    {
        EngineHost.RunFrame();
        Transform content = rooms.content;
        return string.Join(",", Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponentInChildren<Text>().text));
    }

    /// <summary>
    /// First throws when no listed line has the id, so asking for a room that is filtered out fails
    /// the test.
    /// </summary>
    LoadRoom Line(string roomId)
    {
        return rooms.content.GetComponentsInChildren<LoadRoom>().First(l => l.roomId == roomId);
    }

    [Fact]
    public void RoomListShowsALinePerRoomAndRefreshRefetches()
    {
        StartGame();
        Assert.Equal(Fast, Shown());
        Text[] texts = rooms.content.GetChild(0).GetComponentsInChildren<Text>();
        // The first fast line shows its name, seats as "0/6" and stakes as "500/1000".
        Assert.Equal(new[] { "High Rollers", "0/6", "500/1000" }, texts.Take(3).Select(t => t.text));
        LoadRoom r2 = Line("r2");
        Assert.Equal(("poker", false), (r2.type, r2.password));
        Click(ui["Slow"]);
        Assert.Equal(Slow, Shown());
        // Room r3 needs a password, which is why the join test opens the private-room window for
        // it. Room r4 is of type "sitngo".
        Assert.True(Line("r3").password);
        Assert.Equal("sitngo", Line("r4").type);
        // A room added only on the server stays unlisted until refresh is clicked. The refetch can
        // take several frames, so the check waits with Until and expects the new room after the
        // slow list.
        Server.Rooms.Add(new GameServer.RoomRec { roomId = "x1", roomName = "Zeta", smallBet = 10, maxPlaces = 9, autoFold = 20 });
        ((RefrashRoom)ui["refresh"]).Click();
        Assert.True(Until(() => Shown() == Slow + ",Zeta"));
    }

    [Fact]
    public void FiltersHideEmptyFullOtherSeatCountsAndOtherSpeeds()
    {
        StartGame();
        // A filter takes effect when its toggle is set off and Click is then called on it. Hiding
        // empty rooms leaves two fast rooms, and hiding full rooms as well leaves only "Heads Up".
        CheckEmptyRoom empty = (CheckEmptyRoom)ui["Empty"], full = (CheckEmptyRoom)ui["Full"];
        empty.control.isOn = false;
        empty.Click();
        Assert.Equal("Full Table,Heads Up", Shown());
        full.control.isOn = false;
        full.Click();
        Assert.Equal("Heads Up", Shown());
        // ToDefault on both filters brings the manager's emptyView and fullView flags back to
        // true, so the full fast list is in play again for the seat-count checks.
        empty.ToDefault();
        full.ToDefault();
        Assert.True(rooms.emptyView && rooms.fullView);
        // Choosing two players keeps "Full Table,Heads Up" and closes the count menu. Choosing
        // zero then restores the whole fast list.
        Click(ui["count2"]);
        Assert.Equal("Full Table,Heads Up", Shown());
        Assert.False(ui["count2"].transform.parent.gameObject.activeSelf);
        ui["count0"].transform.parent.gameObject.SetActive(true);
        Click(ui["count0"]);
        Assert.Equal(Fast, Shown());
        Click(ui["Slow"]);
        Assert.Equal(Slow, Shown());
        // After "Slow" is chosen, the first speed button is inactive and the second is active.
        Assert.Equal(new[] { false, true }, speeds.buttons.Select(b => b.activeSelf));
        // Clicking the SortBySpeed control switches back to the fast list and tints its fast text
        // green.
        Click(ui["sortSpeed"]);
        Assert.Equal(Fast, Shown());
        Assert.Equal(Color.green, Get<tk2dTextMesh>(ui["sortSpeed"], "fastText").color);
    }

    [Fact]
    public void SortHeadersStepDownUpAndBackToServerOrder()
    {
        // Each header steps through three states: descending, then ascending, then server order.
        // For "id" on the slow rooms the clicks give Sit&Go 5 first, then Beginners first, and
        // then the Slow string again.
        StartGame();
        Click(ui["Slow"]);
        Click(ui["id"]);
        Assert.Equal("Sit&Go 5,Night Owls,Friends Only,Beginners", Shown());
        Click(ui["id"]);
        Assert.Equal("Beginners,Friends Only,Night Owls,Sit&Go 5", Shown());
        Click(ui["id"]);
        Assert.Equal(Slow, Shown());
        Click(ui["players"]);
        Assert.StartsWith("Beginners,", Shown());
        Click(ui["players"]);
        Assert.EndsWith(",Beginners", Shown());
        // Buy-in follows the same cycle. The first click shows "Night Owls,Sit&Go 5,Friends
        // Only,Beginners" and the second shows the reverse.
        Click(ui["buyIn"]);
        Assert.Equal("Night Owls,Sit&Go 5,Friends Only,Beginners", Shown());
        Click(ui["buyIn"]);
        Assert.Equal("Beginners,Friends Only,Sit&Go 5,Night Owls", Shown());
        // Another header was used since: players starts again at "down"; a filter keeps the sort.
        Click(ui["players"]);
        Assert.StartsWith("Beginners,", Shown());
        // The first click on name sorts descending. Once the fast tab is chosen, that sort shows
        // "High Rollers,Heads Up,Full Table" instead of the server order.
        Click(ui["name"]);
        Click(ui["Fast"]);
        Assert.Equal("High Rollers,Heads Up,Full Table", Shown());
    }

    /// <summary>
    /// The window builder sets this, and each test sets it again from the singleton after the
    /// window opens. The assertions read that singleton instance.
    /// </summary>
    CreateRoomController createRoom;

    /// <summary>
    /// The window has text meshes for the name, speed, player count and bets, plus a password
    /// input. A Left and a Right arrow is added for each setting, named like "speedLeft" or
    /// "countRight"; Press finds them by those names.
    /// </summary>
    void CreateRoomWindow(GameObject root)
    {
        createRoom = root.AddComponent<CreateRoomController>();
        createRoom.roomName = Add<tk2dTextMesh>("name", root.transform);
        createRoom.password = Add<tk2dUITextInput>("password", root.transform);
        createRoom.speed = Add<tk2dTextMesh>("speed", root.transform);
        createRoom.playerCount = Add<tk2dTextMesh>("count", root.transform);
        createRoom.smallBets = Add<tk2dTextMesh>("bets", root.transform);
        foreach (ButtonDirection d in new[] { ButtonDirection.Left, ButtonDirection.Right })
        {
            Button<InitSpeedButton>("speed" + d, root.transform).direction = d;
            Button<InitPlayersCountButton>("count" + d, root.transform).direction = d;
            Button<InitBetsButton>("bets" + d, root.transform).direction = d;
        }
        Button<CreateRoomButton>("create", root.transform);
    }

    /// <summary>
    /// GameObject.Find sees only active objects, so a button can be pressed only while its window
    /// is open. The loop clicks the same button the given number of times.
    /// </summary>
    void Press(string button, int times = 1)
    {
        for (int i = 0; i < times; i++) Click(GameObject.Find(button).GetComponent<tk2dUIItem>());
    }

    [Fact]
    public void CreateRoomMakesTheRoomOnTheServerAndLists()
    {
        Window(WindowType.CreateRoom, CreateRoomWindow);
        StartGame();
        // The lobby's Create button opens the window. Its defaults are Fast, 5 players and the
        // "5/10 - 100/2000" bet row.
        Click(Button<ElraTor.CreateRoom>("Create", null));
        EngineHost.RunFrame();
        createRoom = Singleton<CreateRoomController>.Instance;
        Assert.Equal(("Fast", "5", "5/10 - 100/2000"), (createRoom.speed.text, createRoom.playerCount.text, createRoom.smallBets.text));
        createRoom.roomName.text = "Mine";
        // One step left takes the player count from 5 to 4. The server record then holds smallBet
        // 10, maxPlaces 4, autoFold 10 and an empty password, since none was typed.
        Press("countLeft");
        Press("create");
        Assert.True(Until(() => Shown() == Fast + ",Mine"));
        GameServer.RoomRec room = Server.Rooms.Last();
        Assert.Equal((10m, 4, 10m, ""), (room.smallBet, room.maxPlaces, room.autoFold, room.password));
        // A room created successfully also closes the create window.
        Assert.False(IsOpen(WindowType.CreateRoom));
    }

    [Fact]
    public void CreateRoomArrowsStopOrWrapAndBadInputIsRefused()
    {
        Window(WindowType.CreateRoom, CreateRoomWindow);
        StartGame();
        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.CreateRoom);
        EngineHost.RunFrame();
        createRoom = Singleton<CreateRoomController>.Instance;
        // The speed arrows wrap: left from Fast gives Slow, and right goes back to Fast.
        Press("speedLeft");
        Assert.Equal("Slow", createRoom.speed.text);
        Press("speedRight");
        Assert.Equal("Fast", createRoom.speed.text);
        // The player count stops at its limits. Six steps right from 5 stay at 9 instead of
        // reaching 11, and nine steps left stop at 2.
        Press("countRight", 6);
        Assert.Equal("9", createRoom.playerCount.text);
        Press("countLeft", 9);
        Assert.Equal("2", createRoom.playerCount.text);
        // Six steps right reach the "100/200" bet row, and six steps left return to "5/10".
        Press("betsRight", 6);
        Assert.StartsWith("100/200 - ", createRoom.smallBets.text);
        Press("betsLeft", 6);
        Assert.StartsWith("5/10 - ", createRoom.smallBets.text);
        // The room count is taken now so the end of the test can show that the refused presses
        // created no room.
        int count = Server.Rooms.Count;
        Press("create");
        Assert.Equal("Room name is empty!", WindowText(WindowType.ViewMessage));
        Singleton<PopupViewManager>.Instance.ClosePopup();
        EngineHost.RunFrame();
        createRoom.roomName.text = "Mine";
        // The name is valid now, but a password containing a space is refused with its own
        // message.
        createRoom.password.Text = "a b";
        Press("create");
        Assert.StartsWith("Please enter a valid Password", WindowText(WindowType.ViewMessage));
        // Several frames pass before the count is compared, so any request sent by mistake would
        // have time to reach the server.
        EngineHost.RunFrames(5);
        Assert.Equal(count, Server.Rooms.Count);
    }

    JoinPrivateRoomController join;

    [Fact]
    public void JoinPublicRoomLoadsTheRoomAndPrivateRoomChecksThePassword()
    {
        Window(WindowType.JoinPrivateRoom, root =>
        {
            join = root.AddComponent<JoinPrivateRoomController>();
            join.roomName = Add<tk2dTextMesh>("name", root.transform);
            join.password = Add<tk2dUITextInput>("password", root.transform);
            Button<ElraTor.JoinPrivateRoom>("ok", root.transform);
        });
        StartGame();
        Click(ui["Slow"]);
        // Shown is called here only for the frame it runs, so the slow lines exist before Line
        // looks them up.
        Shown();
        // Because r3 needs a password, clicking its line opens the join window with the room's id
        // and name instead of loading the room.
        Line("r3").Click();
        EngineHost.RunFrame();
        join = Singleton<JoinPrivateRoomController>.Instance;
        Assert.Equal(("r3", "Friends Only"), (join.roomId, join.roomName.text));
        // An empty password gives "Wrong password!!!" at once. A wrong non-empty password gives
        // "Wrong password!" only after a wait.
        Press("ok");
        Assert.Equal("Wrong password!!!", WindowText(WindowType.SitDownError));
        Singleton<PopupViewManager>.Instance.ClosePopup();
        EngineHost.RunFrame();
        join.password.Text = "nope";
        Press("ok");
        Assert.True(Until(() => WindowText(WindowType.SitDownError) == "Wrong password!"));
        Singleton<PopupViewManager>.Instance.ClosePopup();
        // The first close dismisses the error popup and the second dismisses the join window.
        Singleton<PopupViewManager>.Instance.ClosePopup();
        EngineHost.RunFrame();
        // r1 is public, so clicking its line loads scene 2 and sets the application state to Room.
        // The server's record of r1 then lists user 1 as joined.
        Line("r1").Click();
        Assert.True(Until(() => SceneManager.GetActiveScene().buildIndex == 2));
        Assert.Equal(("r1", ApplicationState.Room), (Player.roomInfo.roomId, Provider.Instance.ApplicationManager.state));
        Assert.Contains(1, Server.Room("r1").joined);
    }

    [Fact]
    public void ServerListChoosesAServerAndReconnectsToIt()
    {
        // The += builder below assigns this, so the test can reach the component after the scene
        // is built.
        InitServerName servers = null;
        Scenes[1] += () =>
        {
            GameObject go = Go("Servers", null, false);
            servers = go.AddComponent<InitServerName>();
            servers.currentServer = Add<Text>("current", go.transform);
            servers.ContentObject = Go("content", go.transform);
            servers.ContentObject.AddComponent<RectTransform>();
            servers.ListBackGround = Go("list", go.transform, false);
            servers.servers = Add<Dropdown>("dropdown", go.transform);
            servers.servers.captionText = Add<Text>("caption", go.transform);
            servers.serverList = Add<ServersList>("serverList", go.transform);
            servers.serverList.serverName = servers;
            GameObject item = Go("item", null, false);
            item.AddComponent<UnityEngine.UI.Button>();
            Add<Text>("label", item.transform);
            servers.serverList.item = EngineHost.MakePrefab(item);
            go.SetActive(true);
        };
        StartGame();
        // Two frames let the dropdown caption fill with the current server name, "Main".
        EngineHost.RunFrames(2);
        Assert.Equal("Main", servers.servers.captionText.text);
        servers.Click();
        Assert.True(servers.ListBackGround.activeSelf);
        Assert.Equal(new[] { "Main", "Second" }, servers.ContentObject.GetComponentsInChildren<Text>().Select(t => t.text));
        // Invoking the second list item's onClick selects "Second". It updates both captions and
        // hides the list.
        servers.ContentObject.transform.GetChild(1).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.Equal(("Second", "Second", false), (servers.servers.captionText.text, servers.currentServer.text, servers.ListBackGround.activeSelf));
        RoomsViewManager before = rooms;
        // A reconnect rebuilds the lobby, which shows as rooms no longer matching the saved
        // reference, and the user's serverId becomes 2. The choice persists: the caption still
        // reads "Second".
        servers.Reconnect();
        Assert.True(Until(() => rooms != before && Singleton<DirectoryHolder>.Instance.user?.serverId == 2));
        EngineHost.RunFrames(2);
        Assert.Equal("Second", servers.servers.captionText.text);
        before = rooms;
        // the Reconnect popup logs in again to the chosen server
        Go("Reconnect").AddComponent<Reconnect>().Click();
        Assert.True(Until(() => rooms != before && Singleton<DirectoryHolder>.Instance.user?.serverId == 2));
    }

    [Fact]
    public void LobbyWheelsTurnUntilTheRollerStopsThemAndMenusFollowTheScreen()
    {
        // The lists are handed to the controllers' non-public "weels" fields through Set. The test
        // then reads the wheels' angles from the same objects.
        List<ItemRotate> wheels = new List<ItemRotate>(), blocks = new List<ItemRotate>();
        Transform roller = null, menu = null;
        tk2dClippedSprite paper = null;
        Scenes[1] += () =>
        {
            for (int i = 0; i < 2; i++) wheels.Add(Add<ItemRotate>("wheel", null));
            blocks.Add(Add<ItemRotate>("block", null));
            GameObject lobby = Go("LobbyWeel", null, false), moved = Go("MovedWeel", null, false), left = Go("Menu", null, false);
            Set(lobby.AddComponent<LobbyWeelController>(), "weels", wheels);
            Set(moved.AddComponent<MovedWeelBlocksController>(), "weels", blocks);
            // The menu starts at x 10. InitMenuPosition moves it according to the screen size set
            // before StartGame, so the later check expects its new x.
            left.transform.position = new Vector3(10, 0, 0);
            left.AddComponent<InitMenuPosition>();
            lobby.SetActive(true);
            moved.SetActive(true);
            left.SetActive(true);
            menu = left.transform;
            roller = Add<RollerMove>("Roller", null).transform;
            paper = Add<tk2dClippedSprite>("Paper", null);
            // The paper's clip rect starts with y 20. The test later waits for it to reach 0.
            paper.ClipRect = new Rect(0, 20, 1, 1);
            paper.gameObject.AddComponent<OpenClubPaper>();
            Go("Anchor").AddComponent<tk2dCameraAnchor>().gameObject.AddComponent<FindCamera>();
        };
        // The screen size is set before the scene starts, so the position code reads 1920 by 1080.
        EngineHost.SetScreen(1920, 1080);
        StartGame();
        Assert.Equal(13.58f, menu.position.x, 2);
        Assert.Equal(Camera.main, Object.FindObjectOfType<tk2dCameraAnchor>().AnchorCamera);
        // Both wheel kinds must turn in the first frames: the angles taken now change after two
        // frames.
        float turned = wheels[0].transform.localEulerAngles.z, block = blocks[0].transform.localEulerAngles.z;
        EngineHost.RunFrames(2);
        Assert.NotEqual(turned, wheels[0].transform.localEulerAngles.z);
        Assert.NotEqual(block, blocks[0].transform.localEulerAngles.z);
        // Once the roller reaches local y -45 and the paper's clip y reaches 0, the wheels stop.
        // Angles taken then stay the same after three more frames.
        Assert.True(Until(() => roller.localPosition.y == -45 && paper.ClipRect.y == 0));
        turned = wheels[1].transform.localEulerAngles.z;
        block = blocks[0].transform.localEulerAngles.z;
        EngineHost.RunFrames(3);
        Assert.Equal((turned, block), (wheels[1].transform.localEulerAngles.z, blocks[0].transform.localEulerAngles.z));
    }
}
