/*
 * These tests drive the profile window against the test server: the player's own profile and
 * another player's, tab switching, live balance, vip and buddy events, renaming, paged
 * achievements, received gifts and combination counts. ProfileWindow builds the window's hierarchy
 * and fills its non-public fields through Set. It is internal static so that other test classes
 * can build the same window. Each test registers the window with Window before StartGame, opens a
 * profile and waits until the "expa" text is non-empty, which it takes as the sign that the window
 * is filled. Assertions then read the page through Page, which is the current
 * Profile_Page.Instance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Profile, rename, achievements, received gifts, combinations.</summary>
public class ProfileTests : GameTest
{
    /// <summary>
    /// The texture is a throwaway 2x2. Only the sprite's name matters, because assertions compare
    /// names such as "de" or "vip2" rather than images.
    /// </summary>
    static Sprite Icon(string name)
    {
        Sprite s = Sprite.Create(new Texture2D(2, 2, TextureFormat.RGB24, false), new Rect(0, 0, 2, 2), Vector2.zero);
        s.name = name;
        return s;
    }

    // ProfileRoot: ProfileController, its tab pages and toggles, Profile_Page and RalriRen.Profile
    internal static void ProfileWindow(GameObject root)
    {
        ProfileController c = root.AddComponent<ProfileController>();
        c.UIObject = root.AddComponent<Canvas>();
        // The profile page is built inactive, and its fields are filled before the window is
        // shown.
        Transform page = Go("profile", root.transform, false).transform;
        // Each toggle is named after its tab plus "Toggle" and goes into the controller field of
        // the same name. For example, AchievementToggle is checked to be on after the Achievement
        // tab is chosen.
        foreach (string tab in new[] { "Profile", "Gift", "Combinations", "Achievement", "Buddies" })
            Set(c, tab + "Toggle", Add<Toggle>(tab + "Toggle", root.transform));
        Set(c, "_achements", AchievementsTab(root.transform));
        Set(c, "_gifts", GiftsTab(root.transform));
        Set(c, "_combinations", CombinationsTab(root.transform));
        Set(c, "_buddy", Go("_buddy", root.transform, false));
        // Only the Profile and Achievement tabs get a ProfileButton. The other tabs are reached
        // through RalriRen.Profile's buttons.
        foreach (ProfilePage tab in new[] { ProfilePage.Profile, ProfilePage.Achievement })
            Add<ProfileButton>(tab + "Tab", root.transform).profilePage = tab;
        Profile_Page p = page.gameObject.AddComponent<Profile_Page>();
        Set(c, "_profile", p);
        // "expa" is the field that the open helpers wait on. "money" follows the balance, and
        // "level" combines the level number with the configured level name.
        foreach (string n in new[] { "money", "level", "expa", "achievements", "statText1", "winsAmount", "memberSitngo", "winnerSitngo", "gaine", "chips" })
            Set(p, n, Add<Text>(n, page));
        Set(p, "openGiftShopButton", Add<OpenChipsShop>("giftShop", page));
        Set(p, "loginWithFacebookButton", Add<LoginWithFacebook>("facebook", page));
        Set(p, "userName", Add<InputField>("userName", page));
        Set(p, "flag", Add<Image>("flag", page));
        // The flag list has one sprite, "de", and the own profile's flag is expected to show it.
        p.flags.Add(Icon("de"));
        GameObject vip = Go("vip", page);
        vip.AddComponent<Image>();
        Set(p, "vip", vip);
        // The vip icons come in order. A player with vip 1 shows "vip1", and after a vip event
        // with 2 the same image shows "vip2".
        Set(p, "vipIcons", new[] { Icon("vip1"), Icon("vip2") });
        p.buyVipUsersButton = Go("buyVipUsers", page).transform;
        p.openBuyChips = Go("buyChips", page);
        p.buttonBlock = Go("buttons", page).transform;
        // The four action buttons sit under buttonBlock, where the tests find them with
        // GetComponentInChildren.
        Button<InviteBuddyButton>("invite", p.buttonBlock);
        Button<DeleteBuddy>("delete", p.buttonBlock);
        Button<PvpRequestButton>("pvp", p.buttonBlock);
        Button<OpenGiftShopButton>("gift", p.buttonBlock);
        // RalriRen.Profile is a second view of the same player, built with tk2d text meshes. Its
        // three tk2dUIItem buttons switch the controller's tabs.
        RalriRen.Profile tk = Go("tkProfile", root.transform).AddComponent<RalriRen.Profile>();
        foreach (string n in new[] { "playerName", "playerSince", "maxGain", "maxChips", "level", "buddies", "country", "chips", "exp" })
            Set(tk, n, Add<tk2dTextMesh>(n, tk.transform));
        foreach (string n in new[] { "achievementButton", "giftsButton", "combinationsButton" })
            Set(tk, n, Add<tk2dUIItem>(n, tk.transform));
        Set(tk, "photo", Go("photo", tk.transform).transform);
    }

    // The achievements, gifts and combinations tabs of the window, inactive until chosen.
    static GameObject AchievementsTab(Transform window)
    {
        // Ten frames make one page of ten achievements. activColor tints the photo of an owned
        // achievement, so the test finds owned ones by the color green.
        GameObject root = Go("_achements", window, false);
        AchievmentPage page = root.AddComponent<AchievmentPage>();
        page.activColor = Color.green;
        page.defaultColor = Color.black;
        Set(page, "frames", Enumerable.Range(0, 10).Select(i =>
        {
            AchievementFrame f = Add<AchievementFrame>("frame" + i, root.transform);
            f.frameButton = f.gameObject.AddComponent<UnityEngine.UI.Button>();
            f.descriptionObject = Go("description", f.transform);
            f.my_name = Add<Text>("name", f.transform);
            f.photo = Add<Image>("photo", f.transform);
            return f;
        }).ToList());
        return root;
    }

    static GameObject GiftsTab(Transform window)
    {
        // Ten gift frames share one default sprite. The test then checks that a loaded photo
        // replaced it.
        GameObject root = Go("_gifts", window, false);
        Sprite blank = Icon("default");
        Set(root.AddComponent<GiftPage>(), "gifts", Enumerable.Range(0, 10).Select(i =>
        {
            GiftFrame f = Add<GiftFrame>("gift" + i, root.transform);
            f.from = Add<Text>("from", f.transform);
            f.date = Add<Text>("date", f.transform);
            f.my_name = Add<Text>("name", f.transform);
            f.photo = Add<Image>("photo", f.transform);
            f.defaultSprite = blank;
            return f.gameObject;
        }).ToList());
        return root;
    }

    static GameObject CombinationsTab(Transform window)
    {
        GameObject root = Go("_combinations", window, false);
        // There is one row for each combination code. The count Text carries a CombinationInit
        // with the code, and a separate Text shows the row's XP bonus.
        root.AddComponent<CombinationPage>().combinationList = new[] { "PAIR", "FLUSH", "ROYAL_FLUSH" }.Select(code =>
        {
            Text count = Add<Text>(code, root.transform);
            count.gameObject.AddComponent<CombinationInit>().init = code;
            return new CombinationPageData { countView = count, bonus = Add<Text>("xp", root.transform) };
        }).ToList();
        return root;
    }

    /// <summary>Opens the player's own profile, then the tab of RalriRen.Profile's button, and returns its page.</summary>
    T OwnTab<T>(string button) where T : Component
    {
        Window(WindowType.ProfileRoot, ProfileWindow);
        StartGame();
        OpenOwnProfile();
        Get<tk2dUIItem>(Object.FindObjectOfType<RalriRen.Profile>(), button).SimulateClick();
        return Object.FindObjectOfType<T>();
    }

    static Profile_Page Page => Profile_Page.Instance;

    /// <summary>Opens another player's profile as a leaderboard row does, and waits until it is filled.</summary>
    internal static void OpenProfileOf(int userId)
    {
        // The profile is requested directly from the connection manager rather than through any
        // clicked control.
        Provider.Instance.ConnectionManager.GetUserProfile(userId);
        Assert.True(Until(() => IsOpen(WindowType.ProfileRoot) && Page != null && Get<Text>(Page, "expa").text != "", 5));
    }

    static string Text(string field) => Get<Text>(Page, field).text;

    static void OpenOwnProfile()
    {
        // The profile is opened the way the OpenProfile control does it, and then the helper waits
        // for the filled window.
        Go("openProfile").AddComponent<OpenProfile>().Click();
        Assert.True(Until(() => IsOpen(WindowType.ProfileRoot) && Page != null && Text("expa") != "", 5));
    }

    [Fact]
    public void OwnProfileIsFilledSwitchesTabsAndFollowsTheBalance()
    {
        Window(WindowType.ProfileRoot, ProfileWindow);
        StartGame();
        OpenOwnProfile();
        // The own name is shown in upper case in the input field and in mixed case in the tk2d
        // view.
        Assert.Equal("PLAYER", Get<InputField>(Page, "userName").text);
        // The level text is the number, two spaces and the name of configured level 3, which sits
        // at index 2.
        Assert.Equal("3  " + Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels[2].name, Text("level"));
        Assert.Equal("450/600 XP", Text("expa"));
        Assert.Equal("3/14", Text("achievements"));
        Assert.Equal("120 Games", Text("statText1"));
        Assert.Equal("de", Get<Image>(Page, "flag").sprite.name);
        // For the player's own profile, vip is hidden, buying chips is offered and the gift shop
        // button is hidden. Another player's profile reverses these.
        Assert.False(Get<GameObject>(Page, "vip").activeSelf);
        Assert.True(Page.openBuyChips.activeSelf);
        Assert.False(Get<OpenChipsShop>(Page, "openGiftShopButton").gameObject.activeSelf);
        RalriRen.Profile tk = Object.FindObjectOfType<RalriRen.Profile>();
        Assert.Equal("Player", Get<tk2dTextMesh>(tk, "playerName").text);
        Assert.Equal("450/600", Get<tk2dTextMesh>(tk, "exp").text);
        Assert.Equal(new System.DateTime(2020, 3, 1).ToShortDateString(), Get<tk2dTextMesh>(tk, "playerSince").text);
        // tabs, from a ProfileButton and from RalriRen.Profile's buttons
        ProfileButton[] tabs = Object.FindObjectsOfType<ProfileButton>();
        // The Achievement tab shows _achements, hides the profile page and turns AchievementToggle
        // on.
        tabs.First(t => t.profilePage == ProfilePage.Achievement).Click();
        Assert.True(Get<GameObject>(SingletonCustom<ProfileController>.Instance, "_achements").activeSelf);
        Assert.False(Page.gameObject.activeSelf);
        Assert.True(SingletonCustom<ProfileController>.Instance.AchievementToggle.isOn);
        // Each tk2d button must show its page. The button name is passed as the assertion message
        // so a failure names the button.
        foreach (var (button, page) in new[] { ("giftsButton", "_gifts"), ("combinationsButton", "_combinations"), ("achievementButton", "_achements") })
        {
            Get<tk2dUIItem>(tk, button).SimulateClick();
            Assert.True(Get<GameObject>(SingletonCustom<ProfileController>.Instance, page).activeSelf, button);
        }
        tabs.First(t => t.profilePage == ProfilePage.Profile).Click();
        // a balance event for the shown player
        decimal balance = Player.userProfile.info.balance;
        // The balance event is posted for user 1 with amount 1000. Once the balance has risen by
        // 1000, "money" must equal ConvertMoney's short form of the new total.
        Server.PostEvent(1, "{\"type\":\"user_balance\",\"userId\":\"1\",\"amount\":1000}");
        Assert.True(Until(() => Player.userProfile.info.balance == balance + 1000, 5));
        EngineHost.RunFrame();
        Assert.Equal(Provider.Instance.Helper.ConvertMoney((balance + 1000).ToString(), MoneyDisplayMode.MODE_SHORT_CUT), Text("money"));
    }

    [Fact]
    public void AnotherPlayersProfileFromALeaderboardRowFollowsVipAndBuddyEventsAndItsButtonsActOnIt()
    {
        Window(WindowType.ProfileRoot, ProfileWindow);
        // The leaderboard is built with 3 rows, and the PvP wait popup is built inline with the
        // two photo objects the last step checks.
        Window(WindowType.Leaderboard, r => LeaderboardTests.Board(r, 3));
        Window(WindowType.PvPGameRequest_Wait, r => { var w = r.AddComponent<PvpGameRequestWaitPopUp>(); w.senderPhoto = Add<Image>("own", r.transform).gameObject; w.playerPhoto = Add<Image>("other", r.transform).gameObject; });
        StartGame();
        Provider.Instance.ApplicationManager.SendLeaderBoard(true);
        Assert.True(Until(() => LeaderboardTests.Names<LeaderboardPage>() == "Ann,Bob,Player", 5));
        // Clicking the leaderboard row of user 2 opens that player's profile.
        Object.FindObjectsOfType<LeaderboardOpenPopup>().First(o => o.frame.user_id == "2").Click();
        Assert.True(Until(() => IsOpen(WindowType.ProfileRoot) && Page != null && Text("expa") != "", 5));
        Assert.Equal("Ann", Get<InputField>(Page, "userName").text);
        Assert.Equal(new System.DateTime(2019, 6, 15).ToShortDateString(), Get<tk2dTextMesh>(Object.FindObjectOfType<RalriRen.Profile>(), "playerSince").text);
        // For another player the name cannot be edited, the gift shop is offered, buying chips is
        // hidden, and the vip1 icon shows. That player is also a buddy.
        Assert.False(Get<InputField>(Page, "userName").interactable);
        Assert.True(Get<OpenChipsShop>(Page, "openGiftShopButton").gameObject.activeSelf);
        Assert.False(Page.openBuyChips.activeSelf);
        Assert.Equal("vip1", Get<GameObject>(Page, "vip").GetComponent<Image>().sprite.name);
        Assert.False(Page.buyVipUsersButton.gameObject.activeSelf);
        Assert.Equal("150000", Get<tk2dTextMesh>(Object.FindObjectOfType<RalriRen.Profile>(), "maxChips").text);
        Assert.True(Player.userProfile.buddy);
        // Both events are posted to user 1, the viewer. The wait ends only when vip is 2 and buddy
        // is false, and the icon must then follow.
        Server.PostEvent(1, "{\"type\":\"vip\",\"id\":\"2\",\"vip\":\"2\"}");
        Server.PostEvent(1, "{\"type\":\"buddy_delete\",\"sender\":{\"id\":\"2\",\"name\":\"Ann\"}}");
        Assert.True(Until(() => Player.userProfile.info.vip == 2 && !Player.userProfile.buddy, 5));
        Assert.Equal("vip2", Get<GameObject>(Page, "vip").GetComponent<Image>().sprite.name);
        // the profile's buttons: delete Ann as a buddy, ask her again, invite her to a 1x1
        Click(Page.buttonBlock.GetComponentInChildren<DeleteBuddy>());
        Assert.True(Until(() => !Server.User(1).buddies.Contains(2) && !Server.User(2).buddies.Contains(1), 5));
        Assert.Contains(Server.Events[2], e => (string)e["type"] == "buddy_delete");
        // Inviting adds user 1 to user 2's requests and shows a confirmation message, which must
        // be closed before the next button.
        Click(Page.buttonBlock.GetComponentInChildren<InviteBuddyButton>());
        Assert.True(Until(() => Server.User(2).requests.Contains(1), 5));
        Assert.True(Until(() => WindowText(WindowType.ViewMessage) == "Buddy request sent!", 5));
        Singleton<PopupViewManager>.Instance.ClosePopup();
        EngineHost.RunFrame();
        // The PvP request sends a "1x1" event to user 2 and opens the wait popup, whose
        // other-player photo is then loaded.
        Click(Page.buttonBlock.GetComponentInChildren<PvpRequestButton>());
        Assert.True(Until(() => Server.Events[2].Any(e => (string)e["type"] == "1x1"), 5));
        PvpGameRequestWaitPopUp wait = Object.FindObjectOfType<PvpGameRequestWaitPopUp>();
        Assert.True(Until(() => wait.playerPhoto.GetComponent<Image>().sprite != null, 5));
    }

    [Fact]
    public void RenameRefusesEmptyAndSpacedNamesAndRenamesEverywhere()
    {
        Window(WindowType.ProfileRoot, ProfileWindow);
        // Scene 1 gets only a StartScreenUserData with a name Text, so the test can check that a
        // rename reaches the start screen too.
        Scenes[1] = () => Add<StartScreenUserData>("user", null).userName = Add<Text>("name", null);
        StartGame();
        OpenOwnProfile();
        InputField field = Get<InputField>(Page, "userName");
        // Each pair is an input and the message it should produce. The field is set to "typed"
        // first, so the check proves a refused name puts back the stored "PLAYER".
        foreach (var bad in new[] { new[] { "", "Incorrect name!" }, new[] { "Ann Lee", "Incorrect name! Remove space!" } })
        {
            field.text = "typed";
            Page.UpdateName(bad[0]);
            Assert.Equal(bad[1], WindowText(WindowType.ViewMessage));
            Assert.Equal("PLAYER", field.text);
            Singleton<PopupViewManager>.Instance.ClosePopup();
            EngineHost.RunFrame();
        }
        // A valid name is stored on the server as typed and kept that way in the player info. The
        // field and the start screen show it in upper case.
        Page.UpdateName("Maxi");
        Assert.True(Until(() => Server.User(1).name == "Maxi", 5));
        Assert.Equal("MAXI", field.text);
        Assert.Equal("MAXI", StartScreenUserData.Instance.userName.text);
        Assert.Equal("Maxi", Player.userInfo.userName);
    }

    [Fact]
    public void AchievementsTenPerPageOwnedTintedDescriptionForTwoSeconds()
    {
        // 13 poker and 8 other games' achievements: the poker list still ends on page 2
        for (int id = 100; id < 107; id++)
        {
            // Each clone copies the last server achievement and changes only its id, giving ids
            // 100 to 106.
            Newtonsoft.Json.Linq.JObject slots = (Newtonsoft.Json.Linq.JObject)Server.Achievements.Last().DeepClone();
            slots["id"] = id;
            Server.Achievements.Add(slots);
        }
        AchievmentPage page = OwnTab<AchievmentPage>("achievementButton");
        List<AchievementFrame> frames = Get<List<AchievementFrame>>(page, "frames");
        // Fifteen frames give the page time to fill before its frames are counted.
        EngineHost.RunFrames(15);
        Assert.Equal(10, frames.Count(f => f.gameObject.activeSelf));
        // On the first page, the owned achievements are the frames at positions 0, 1 and 4.
        Assert.Equal(new[] { 0, 1, 4 }, Enumerable.Range(0, 10).Where(i => frames[i].photo.color == Color.green));
        page.RightClick();
        EngineHost.RunFrames(15);
        Assert.Equal(new[] { "Straight Flush", "Royal", "Sit&Go Champion" }, frames.Where(f => f.gameObject.activeSelf).Select(f => f.my_name.text));
        // Paging right again from the last page still shows three frames, and paging left shows a
        // full page of ten again.
        page.RightClick();
        EngineHost.RunFrames(15);
        Assert.Equal(3, frames.Count(f => f.gameObject.activeSelf));
        page.LeftClick();
        EngineHost.RunFrames(15);
        Assert.Equal(10, frames.Count(f => f.gameObject.activeSelf));
        // Showing a description makes it visible and disables the frame's button. It is still
        // visible after 55 frames and hidden after 10 more.
        frames[0].ShowDescription();
        Assert.True(frames[0].descriptionObject.activeSelf && !frames[0].frameButton.interactable);
        EngineHost.RunFrames(55);
        Assert.True(frames[0].descriptionObject.activeSelf);
        EngineHost.RunFrames(10);
        Assert.False(frames[0].descriptionObject.activeSelf);
    }

    [Fact]
    public void ReceivedGiftsShowSenderDateNameAndImage()
    {
        GiftPage page = OwnTab<GiftPage>("giftsButton");
        List<GiftFrame> frames = Get<List<GameObject>>(page, "gifts").Select(g => g.GetComponent<GiftFrame>()).ToList();
        // Once the second photo's z is -2 the test treats the gifts as loaded. The first photo is
        // then checked to be no longer the default sprite.
        Assert.True(Until(() => frames[1].photo.transform.localPosition.z == -2, 5));
        Assert.NotEqual(frames[0].defaultSprite, frames[0].photo.sprite);
        Assert.Equal(new[] { "Ann on 2021-03-05 Beer", "Bob on 2021-03-07 Rose" },
            frames.Where(f => f.gameObject.activeSelf).Select(f => f.from.text + " " + f.date.text + " " + f.my_name.text));
        // There are only two gifts, so paging right leaves the first frame's sender unchanged.
        page.RightClick();
        Assert.Equal("Ann", frames[0].from.text);
    }

    [Fact]
    public void CombinationsShowWonCountsAndXp()
    {
        CombinationPage page = OwnTab<CombinationPage>("combinationsButton");
        var xp = Singleton<ConfigurationData>.Instance.pokerConfiguration.xp.dataList;
        // Counts read "Won: " and a number. Each bonus text wraps the configured XP of its code,
        // here FLUSH.
        Assert.Equal(new[] { "Won: 40", "Won: 3", "Won: 0" }, page.combinationList.Select(d => d.countView.text));
        Assert.Equal("(+" + xp.First(d => d.code == "FLUSH").xp + "XP.)", page.combinationList[1].bonus.text);
    }
}
