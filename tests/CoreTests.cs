/*
 * Starts the game against the server the tests control and drives push messages, the player frame
 * and popups, reload and restart paths, settings, logout, Facebook invite and post, the support
 * form and touch input through their components. Each window a test needs is registered with
 * Window and a builder that adds that window's components. Scenes 1 and 2 can get extra objects
 * through Scenes before the start. Steps that wait on the server or on loading go through Until,
 * while frame-bound behaviour is driven with EngineHost frames, DeltaTime and simulated touches.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Firebase.Messaging;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Push, settings, Facebook, support, reload, touch, player frame and popups.</summary>
public class CoreTests : GameTest
{
    static PopupViewManager Popups => Singleton<PopupViewManager>.Instance;

    /// <summary>
    /// Gives a window a SendChipsShop whose message is a tk2dTextMesh, so TkText can read the
    /// window's text. It is used for ViewMessage and SimpleLoader.
    /// </summary>
    static void TkMessageWindow(GameObject root)
    {
        root.AddComponent<SendChipsShop>().message = root.AddComponent<tk2dTextMesh>();
    }

    /// <summary>
    /// Finds the open window by its WindowType name and returns its tk2d message text.
    /// </summary>
    static string TkText(WindowType type)
    {
        return GameObject.Find(type.ToString()).GetComponent<SendChipsShop>().message.text;
    }

    static int SceneIndex => SceneManager.GetActiveScene().buildIndex;

    [Fact]
    public void StartKeepsPushTokenAndHandsPushesOnAsServerEvents()
    {
        Window(WindowType.PvPGameRequest, root =>
        {
            PvpGameRequestPopUp popup = root.AddComponent<PvpGameRequestPopUp>();
            popup.ignorButton = Add<tk2dUIItem>("ignore", root.transform);
            popup.acceptButton = Add<tk2dUIItem>("accept", root.transform);
            popup.closeButton = Add<tk2dUIItem>("close", root.transform);
            popup.bgButton = Add<tk2dUIItem>("bg", root.transform);
            popup.senderPhoto = Add<SpriteRenderer>("sender", root.transform).gameObject;
            popup.playerPhoto = Add<Image>("player", root.transform).gameObject;
        });
        StartGame();
        Assert.NotEmpty(PlayerPrefs.GetString("FirebaseToken"));
        // A 1x1 push opens the PvP invite at once. The sender arrives as a JSON string, and its id
        // becomes the single receiver.
        FirebaseMessaging.RaiseMessage(new Dictionary<string, string> { { "type", "1x1" }, { "aaid", "a7" },
            { "sender", "{\"id\":\"2\",\"name\":\"Ann\",\"photo\":\"http://127.0.0.1:7101/img/photos/2.png\"}" } });
        PvpGameRequestPopUp invite = Object.FindObjectOfType<PvpGameRequestPopUp>();
        Assert.Equal(new[] { "2" }, invite.receivers);
        // Both photos load asynchronously, so the check waits until both sprites are set.
        Assert.True(Until(() => invite.senderPhoto.GetComponent<SpriteRenderer>().sprite != null && invite.playerPhoto.GetComponent<Image>().sprite != null));
        string jackpot = null;
        Provider.Instance.EventManager.OnGetJackpot += value => jackpot = value;
        // The jackpot push reaches OnGetJackpot during RaiseMessage itself: the value is checked
        // right after the call, with no frames or waiting in between.
        FirebaseMessaging.RaiseMessage(new Dictionary<string, string> { { "type", "jackpot" }, { "amount", "777" } });
        Assert.Equal("777", jackpot);
    }

    [Fact]
    public void PlayerFrameLevelUpAndMessagePopups()
    {
        InitPlayerFrame frame = null;
        // Runs when scene 1 loads, so the player frame exists in the lobby and the test keeps a
        // reference to it.
        Scenes[1] = () =>
        {
            GameObject go = Go("PlayerFrame", null, false);
            frame = go.AddComponent<InitPlayerFrame>();
            frame.my_name = Add<tk2dTextMesh>("name", go.transform);
            frame.balance = Add<tk2dTextMesh>("balance", go.transform);
            frame.photo = Add<SpriteRenderer>("photo", go.transform).gameObject;
            go.SetActive(true);
        };
        Window(WindowType.LevelUp, root => Set(root.AddComponent<LevelUpPopUp>(), "text", Add<Text>("text", root.transform)));
        Window(WindowType.ViewMessage, TkMessageWindow);
        Window(WindowType.SimpleLoader, TkMessageWindow);
        StartGame();
        Assert.Equal("Player", frame.my_name.text);
        Assert.Equal("51600", frame.balance.text);
        Assert.True(Until(() => frame.photo.GetComponent<SpriteRenderer>().sprite != null), "photo shown");

        // an xp event with a new level
        int levelUps = 0, xp = Player.userInfo.xp;
        // Counts OnLevelUp so the check can show that the xp event raised it exactly once.
        Player.OnLevelUp += (s, e) => levelUps++;
        Server.PostEvent(1, "{\"type\":\"xp\",\"level\":4,\"xp\":10}");
        Assert.True(Until(() => IsOpen(WindowType.LevelUp), 5));
        Assert.Contains("level 4</color>", GameObject.Find("LevelUp").GetComponentInChildren<Text>().text);
        // The event sets level 4, adds 10 to the xp held before it, and raises one level-up.
        Assert.Equal((4, xp + 10, 1), (Player.userInfo.level, Player.userInfo.xp, levelUps));
        Popups.ClosePopup();
        // A level reached in a room waits for the lobby.
        Provider.Instance.ConnectionManager.GetJoinRoom("r1", "", "poker");
        Assert.True(Until(() => SceneIndex == 2));
        Server.PostEvent(1, "{\"type\":\"xp\",\"level\":5,\"xp\":10}");
        Assert.True(Until(() => Player.userInfo.level == 5, 5));
        Assert.False(IsOpen(WindowType.LevelUp));
        Provider.Instance.ConnectionManager.GetLeaveRoom();
        Assert.True(Until(() => SceneIndex == 1));
        Assert.True(IsOpen(WindowType.LevelUp));
        Assert.Contains("level 5</color>", GameObject.Find("LevelUp").GetComponentInChildren<Text>().text);
        Popups.ClosePopup();

        // SitDownError shows its message; a window over it hides it until closed; an absent prefab
        // opens nothing.
        GameObject error = Popups.OpenPopup(WindowType.SitDownError, WindowState.Null, "Wrong password!");
        Assert.Equal("Wrong password!", WindowText(WindowType.SitDownError));
        // ClosePopup closes only the top window, so the hidden SitDownError becomes active again.
        // The failed BuyChips open added nothing that the close would have to remove first.
        Popups.OpenPopup(WindowType.ViewMessage, WindowState.Null, "Over");
        Assert.False(error.activeSelf);
        Assert.Equal("Over", TkText(WindowType.ViewMessage));
        Assert.Null(Popups.OpenPopup(WindowType.BuyChips));
        Popups.ClosePopup();
        Assert.True(error.activeSelf);
    }

    [Fact]
    public void ReloadRestartSplashAndLoaderTimeout()
    {
        Window(WindowType.Loader, root => { });
        Window(WindowType.RequestLoader, root => root.AddComponent<RequestLoaderLogic>());
        ReloadButton reload = null;
        // Scene 2 gets a RoomButtonsController and a ReloadButton, and the test keeps a reference
        // to the button.
        Scenes[2] = () => { Go("RoomButtons").AddComponent<RoomButtonsController>(); reload = Go("ReloadButton").AddComponent<ReloadButton>(); };
        StartGame();
        // The reload switches to scene 0 at once with the state set to StartGame, then comes back
        // to the lobby. A single Provider exists afterwards.
        Click(Button<ReloadApplication>("Reload", null));
        Assert.Equal(0, SceneIndex);
        Assert.Equal(ApplicationState.StartGame, Provider.Instance.ApplicationManager.state);
        Assert.True(Until(() => SceneIndex == 1), "restarted to the lobby");
        Assert.Single(Object.FindObjectsOfType<Provider>());

        // the room's reload goes back to the lobby
        Provider.Instance.ConnectionManager.GetJoinRoom("r1", "", "poker");
        Assert.True(Until(() => SceneIndex == 2));
        Assert.True(IsOpen(WindowType.Loader));
        // In a room, the reload takes one frame to reach the lobby and closes the Loader that was
        // open there.
        reload.Click();
        EngineHost.RunFrame();
        Assert.Equal(1, SceneIndex);
        Assert.False(IsOpen(WindowType.Loader));

        // the time bonus, ready again before each click, is collected on every one
        for (int i = 0; i < 10; i++)
        {
            // lastTimeBonus is reset before every round so the bonus is ready again. Each of the
            // ten restarts must add exactly 500 to the balance held before it.
            Server.User(1).lastTimeBonus = 0;
            decimal balance = Player.userInfo.balance;
            Go("Splash").AddComponent<GoToSplashScreen>().Click();
            Assert.Equal(0, SceneIndex);
            Assert.True(Until(() => SceneIndex == 1 && Player.userInfo.balance == balance + 500), "the start leads to the lobby again, with the bonus");
        }

        Popups.OpenRequestLoader(true);
        // With DeltaTime 1, the request loader is still open after 25 frames. After 35 frames in
        // all it has given way to ConnectionError.
        EngineHost.DeltaTime = 1;
        EngineHost.RunFrames(25);
        Assert.True(IsOpen(WindowType.RequestLoader));
        EngineHost.RunFrames(10);
        Assert.True(IsOpen(WindowType.ConnectionError));
        Assert.False(IsOpen(WindowType.RequestLoader));
    }

    [Fact]
    public void SettingsSoundVibrationSwitchAndTabs()
    {
        Window(WindowType.Settings, root =>
        {
            RalriRen.Options options = root.AddComponent<RalriRen.Options>();
            Set(options, "settingsButton", Add<tk2dUIItem>("settingsTab", root.transform));
            Set(options, "helpButton", Add<tk2dUIItem>("helpTab", root.transform));
            Transform settingsPage = Go("settings", root.transform).transform;
            Set(options, "settingsPage", settingsPage);
            Set(options, "helpPage", Go("help", root.transform).transform);
            GameObject sw = Go("Switch", settingsPage, false);
            RalriRen.SwitchButton button = sw.AddComponent<RalriRen.SwitchButton>();
            sw.AddComponent<tk2dUIItem>();
            Set(button, "on", Go("on", sw.transform));
            Set(button, "off", Go("off", sw.transform));
            Transform knob = Go("knob", sw.transform).transform;
            // The knob starts at x = -1, and the final check expects it back there after muting
            // and unmuting.
            knob.localPosition = new Vector3(-1, 0, 0);
            Set(button, "moveButton", knob);
            button.moveSpeeed = 10;
            Set(sw.AddComponent<RalriRen.SoundSwitch>(), "button", button);
            sw.SetActive(true);
        });
        StartGame();
        GameObject go = Go("Settings", null, false);
        ProfileSettings settings = go.AddComponent<ProfileSettings>();
        Text soundText = Add<Text>("soundText", go.transform), vibrationText = Add<Text>("vibrationText", go.transform);
        Set(settings, "soundButtonText", soundText);
        Set(settings, "soundButtonSpriteDisable", Go("soundOff", go.transform));
        Set(settings, "soundIcon", Add<Image>("soundIcon", go.transform));
        Set(settings, "vibrationButtonText", vibrationText);
        Set(settings, "vibrationButtonDisable", Go("vibrationOff", go.transform));
        Set(settings, "vibrationIcon", Add<Image>("vibrationIcon", go.transform));
        go.SetActive(true);
        // The initial texts show sound on and vibration off.
        Assert.Equal("Sound On", soundText.text);
        Assert.Equal("Vibration Off", vibrationText.text);
        // The first sound click mutes everything and sends volume 0 to user 1 on the server.
        settings.OnSoundClick();
        Assert.Equal(AudioState.MuteAll, Singleton<AudioManager>.Instance.State);
        Assert.True(Until(() => Server.User(1).volume == 0), "volume 0 on the server");
        settings.OnVibrationClick();
        Assert.Equal(1, PlayerPrefs.GetInt("Vibration"));
        // Hiding and showing the settings again refreshes the texts from the current state, which
        // now reads Sound Off.
        go.SetActive(false);
        go.SetActive(true);
        Assert.Equal("Sound Off", soundText.text);
        settings.OnSoundClick();
        Assert.Equal(AudioState.PlayAll, Singleton<AudioManager>.Instance.State);
        Assert.True(Until(() => Server.User(1).volume == 100), "volume 100 on the server");

        // the switch on the options' settings page, muted, then shown again after the help tab
        GameObject options = Popups.OpenPopup(WindowType.Settings, WindowState.Settings);
        // A frame runs before the click so the options window finishes opening.
        EngineHost.RunFrame();
        RalriRen.SwitchButton button = options.GetComponentInChildren<RalriRen.SwitchButton>();
        Click(button);
        Assert.True(Until(() => Singleton<AudioManager>.Instance.State == AudioState.MuteAll, 2), "switch mutes");
        Transform help = options.transform.Find("help"), page = options.transform.Find("settings");
        Click(options.transform.Find("helpTab"));
        Assert.True(help.gameObject.activeSelf && !page.gameObject.activeSelf);
        Click(options.transform.Find("settingsTab"));
        Assert.True(page.gameObject.activeSelf && !help.gameObject.activeSelf);
        EngineHost.RunFrame();
        Click(button);
        Assert.True(Until(() => Singleton<AudioManager>.Instance.State == AudioState.PlayAll, 2), "switch plays");
        Assert.Equal(-1, Get<Transform>(button, "moveButton").localPosition.x);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void LogoutKeepsTokenAndPokerTypeAndStartsAgain(bool facebookLogout)
    {
        StartGame();
        Assert.True(Until(() => PlayerPrefs.HasKey("FirebaseToken")));
        string token = PlayerPrefs.GetString("FirebaseToken");
        PlayerPrefs.SetString("pokerType", "holdem");
        GameObject go = Go("Logout");
        if (facebookLogout) go.AddComponent<FacebookLogout>().Click();
        else go.AddComponent<LoginWithFacebook>().Click();
        EngineHost.RunFrame();
        Assert.Equal(0, SceneIndex);
        Assert.True(Until(() => SceneIndex == 1), "logged in again");
        Assert.Equal(token, PlayerPrefs.GetString("FirebaseToken"));
        Assert.Equal("holdem", Player.pokerType);
        Assert.NotEqual(MainDevice, PlayerPrefs.GetString("deviceId"));
        Assert.NotEqual(1, Singleton<DirectoryHolder>.Instance.user.userId);
    }

    [Fact]
    public void FacebookInviteOnceADayAndPostsAnswered()
    {
        Window(WindowType.CaptureScreen, root => { });
        Window(WindowType.ConnectToFacebookPopup, root => { });
        StartGame();
        InviteToApp invite = Go("Invite").AddComponent<InviteToApp>();
        invite.Click();
        // A guest's invite opens only the connect prompt.
        Assert.True(IsOpen(WindowType.ConnectToFacebookPopup), "a guest is asked to connect");
        // Facebook not yet initialized: it is, and the day's first invite goes
        PlayerPrefs.SetInt("LoginType", 1);
        invite.Click();
        Assert.True(FB.IsInitialized && PlayerPrefs.HasKey("timespam"));
        Assert.False(IsOpen(WindowType.ViewMessage));
        invite.Click();
        Assert.Equal("SORRY, INVITE ALREADY HAS BEEN SENT PLEASE TRY AGAIN IN 24HRS", WindowText(WindowType.ViewMessage));
        Popups.ClosePopup();
        EngineHost.RunFrame();

        // a post loads the feed texts
        FbPostButton post = Go("Share").AddComponent<FbPostButton>();
        post.userName = "Ann";
        post.Click();
        FacebookPost facebook = Provider.Instance.FacebookPost;
        // The post loads the feed texts, where the jackpot text holds a {name} placeholder, and
        // the name Ann becomes the feed link name.
        Assert.Equal("{name} hit the jackpot!", facebook.feedDataList["jackpot"]);
        Assert.Equal(2, Provider.Instance.ApplicationManager.convertDataList.Count);
        Assert.Equal("Ann", facebook.fbMessage.FeedLinkName);
        Assert.Equal("http://127.0.0.1:7101/img/feeds/jackpot.png", facebook.fbMessage.FeedPicture);
        Assert.Equal("Sorry, the post could not be published.", WindowText(WindowType.ViewMessage));
        Popups.ClosePopup();

        // The screenshot opens CaptureScreen at once, while the texture is set later.
        facebook.SetScreenshotTexture();
        Assert.True(IsOpen(WindowType.CaptureScreen));
        Assert.True(Until(() => facebook.screenshotTexture != null));
    }

    [Fact]
    public void SupportTicketChecksFieldsAndStoresTicket()
    {
        Window(WindowType.Settings, root =>
        {
            SendSupportTicket ticket = root.AddComponent<SendSupportTicket>();
            ticket.sendButton = Add<tk2dUIItem>("send", root.transform);
            ticket.dropButton = Add<tk2dUIItem>("drop", root.transform);
            ticket.email = Add<tk2dTextMesh>("email", root.transform);
            ticket.category = Add<tk2dTextMesh>("category", root.transform);
            ticket.details = Add<tk2dTextMesh>("details", root.transform);
            ticket.dropMenu = Go("menu", root.transform, false);
            ticket.dropMenu.AddComponent<DropMenu>().issue = ticket.category;
            Button<DropMenuButton>("feedback", ticket.dropMenu.transform).gameObject.AddComponent<tk2dTextMesh>().text = "Feedback";
        });
        StartGame();
        SendSupportTicket form = Popups.OpenPopup(WindowType.Settings).GetComponent<SendSupportTicket>();
        Assert.Equal("player@example.com", form.email.text);
        // Clicks send, reads any ViewMessage text, closes that window and runs a frame. It returns
        // null when no message appeared.
        string Send()
        {
            Click(form.sendButton);
            string text = WindowText(WindowType.ViewMessage);
            if (text != null) Popups.ClosePopup();
            EngineHost.RunFrame();
            return text;
        }
        // The fields are checked in order: e-mail, category, details. An address without a domain
        // suffix is rejected first.
        form.email.text = "player@example";
        Assert.Equal("Wrong E-mail!", Send());
        form.email.text = "player@example.com";
        Assert.Equal("Empty Category!", Send());
        // Choosing an entry from the drop menu fills the category and hides the menu. The server
        // stores the category in lower case.
        Click(form.dropButton);
        Click(form.dropMenu.transform.Find("feedback"));
        Assert.Equal("Feedback", form.category.text);
        Assert.False(form.dropMenu.activeSelf);
        Assert.Equal("Empty Details!", Send());
        form.details.text = "The table froze.";
        // A complete form shows no message, stores one ticket on the server and closes the
        // Settings window.
        Assert.Null(Send());
        Assert.True(Until(() => Server.Tickets.Count == 1));
        Assert.Equal("feedback", (string)Server.Tickets[0]["category"]);
        Assert.False(IsOpen(WindowType.Settings));
    }

    [Fact]
    public void TouchPressesAndClicksButNotRightAfterScroll()
    {
        StartGame();
        GameObject target = Go("Button");
        target.AddComponent<BoxCollider>().size = new Vector3(2, 2, 1);
        tk2dUIUpDownButton upDown = target.AddComponent<tk2dUIUpDownButton>();
        int clicks = 0;
        target.AddComponent<CustomButton>().OnClick = () => clicks++;
        GameObject areaGo = Go("Area");
        tk2dUIScrollableArea area = areaGo.AddComponent<tk2dUIScrollableArea>();
        areaGo.AddComponent<CustomButtonHelper>();
        EngineHost.RunFrame();
        Vector2 centre = new Vector2(Screen.width / 2, Screen.height / 2);
        EngineHost.SetMousePosition(centre);
        void Touch(TouchPhase phase)
        {
            EngineHost.SetTouches(new Touch(centre, phase));
            EngineHost.RunFrame();
        }
        // A press over the 2×2 collider at the screen centre holds the button down, and the
        // release lifts it and counts one click.
        Touch(TouchPhase.Began);
        Assert.True(upDown.IsDown);
        Touch(TouchPhase.Ended);
        Assert.False(upDown.IsDown);
        Assert.Equal(1, clicks);
        // Changing the scroll value blocks the next tap. After a 0.3 frame the same tap clicks
        // again.
        area.Value = 0.5f;
        Touch(TouchPhase.Began);
        Touch(TouchPhase.Ended);
        Assert.Equal(1, clicks);
        EngineHost.DeltaTime = 0.3f;
        EngineHost.RunFrame();
        Touch(TouchPhase.Began);
        Touch(TouchPhase.Ended);
        Assert.Equal(2, clicks);
        // hidden and shown again, a scroll still blocks the touch
        areaGo.SetActive(false);
        areaGo.SetActive(true);
        EngineHost.DeltaTime = 0.05f;
        area.Value = 0.2f;
        Touch(TouchPhase.Began);
        Touch(TouchPhase.Ended);
        Assert.Equal(2, clicks);
    }
}
