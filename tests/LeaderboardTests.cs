using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using TkFrame = RalriRen.LeaderboardFrame;
using BuddyPage = RalriRen.LeaderboardBuddyPage;

/// <summary>Leaderboards, buddies and brag, 1x1 invites.</summary>
public class LeaderboardTests : GameTest
{
    // A uGUI leaderboard row as the scene holds it, with its profile button.
    internal static LeaderboardFrame Row(Transform parent)
    {
        // Under Board the parent is the window's inactive root, so every field below is in place
        // before the frame first wakes, as the base class's builders intend.
        LeaderboardFrame f = Add<LeaderboardFrame>("row", parent);
        Transform t = f.transform;
        f.photo = Go("photo", t);
        f.avatar = f.photo.AddComponent<Image>();
        f.my_name = Add<Text>("name", t);
        f.level = Add<Text>("level", t);
        f.balance = Add<Text>("balance", t);
        f.topBlock = Go("top", t);
        // Brag is split in two: the tests read interactable on bragImage, the Button, and
        // activeSelf on bragButton, its object.
        f.bragImage = Add<UnityEngine.UI.Button>("brag", t);
        f.bragButton = f.bragImage.gameObject;
        f.bragButton.AddComponent<Image>();
        Add<Text>("label", f.bragImage.transform);
        // The send control is split the same way; the tests read interactable on sendGiftImage,
        // not on this OpenSendChipsButton.
        f.sendGiftButton = Add<OpenSendChipsButton>("send", t);
        f.sendGiftButton.gameObject.AddComponent<Image>();
        f.sendGiftImage = Add<UnityEngine.UI.Button>("sendImage", t);
        f.sendGiftImage.gameObject.AddComponent<Image>();
        Add<Text>("label", f.sendGiftImage.transform);
        // The row's LeaderboardOpenPopup is wired back to this frame.
        Add<LeaderboardOpenPopup>("open", t).frame = f;
        return f;
    }

    // A tk2d row: buttons in the order Invite, SendChips, Brag, Join, Gift.
    static TkFrame TkRow(Transform parent)
    {
        TkFrame f = Add<TkFrame>("tkrow", parent);
        f.photo = Go("photo", f.transform);
        f.my_name = Add<tk2dTextMesh>("name", f.transform);
        f.level = Add<tk2dTextMesh>("level", f.transform);
        f.balance = Add<tk2dTextMesh>("balance", f.transform);
        // The tests click buttonHolder[0] to invite and compare buttonHolder[2]'s position against
        // the controller's buttonsMask.
        f.buttonHolder = Enumerable.Range(0, 5).Select(i => Add<CustomButton>("button" + i, f.transform)).ToArray();
        return f;
    }

    // Leaderboard: controller, tabs, a list, three uGUI pages or three RalriRen and three buddy pages
    internal static void Board(GameObject root, int perPage, bool tk = false)
    {
        // perPage sets how many rows each page gets here; the RalriRen test lowers it on the
        // controller after the board is open.
        root.AddComponent<LeaderBoardController>().perPage = perPage;
        root.AddComponent<LeaderboardTopButtonController>();
        LeaderboardList list = Add<LeaderboardList>("list", root.transform);
        // The single shared list gets one row, and every tab points at it through userList.
        list.frames.Add(Row(list.transform));
        // One tab per enum value, so Tab(name) always finds exactly one match.
        foreach (TabLeaderbordName name in Enum.GetValues(typeof(TabLeaderbordName)))
        {
            LeaderboardTabs tab = Add<LeaderboardTabs>("tab" + name, root.transform);
            tab.myName = name;
            tab.title = Add<Text>("title", tab.transform);
            // The tests tell the selected tab by comparing its title colour with Color.green.
            tab.active = Color.green;
            tab.userList = list;
            // The leave-club test waits for this tab object to go inactive.
            if (name == TabLeaderbordName.Club)
                root.AddComponent<DisableLeaderboardTab>().leaderboardTab = tab.gameObject;
        }
        for (int p = 0; p < 3; p++)
        {
            if (!tk)
            {
                LeaderboardPage page = Add<LeaderboardPage>("page" + p, root.transform);
                page.curPosition = (FramePosition)p;
                // x is -1600, 0 and 1600 for p = 0, 1 and 2; after a slide the test expects the
                // centre page back at x 0.
                page.transform.position = new Vector3((p - 1) * 1600, 0, 0);
                // Names reads only active rows, so a page the test expects to show just "Frank"
                // has two of its three rows inactive.
                for (int i = 0; i < perPage; i++) Row(page.transform);
                continue;
            }
            RalriRen.LeaderboardPage tkPage = Add<RalriRen.LeaderboardPage>("tkpage" + p, root.transform);
            BuddyPage buddyPage = Add<BuddyPage>("buddypage" + p, root.transform);
            tkPage.curPosition = buddyPage.curPosition = (FramePosition)p;
            // In tk mode each slot holds a RalriRen page and a buddy page at the same x, spaced
            // 1520 apart.
            tkPage.transform.position = buddyPage.transform.position = new Vector3((p - 1) * 1520, 0, 0);
            for (int i = 0; i < perPage; i++)
            {
                TkRow(tkPage.transform);
                TkRow(buddyPage.transform);
            }
        }
    }

    static LeaderBoardController Controller => SingletonCustom<LeaderBoardController>.Instance;

    // The page (of type T) now in the given slot.
    static T Page<T>(FramePosition slot) where T : Component
    {
        // Reads curPosition through reflection, so a private field works too; First throws if no
        // page of type T holds that slot.
        return UnityEngine.Object.FindObjectsOfType<T>().First(p => Get<FramePosition>(p, "curPosition") == slot);
    }

    static T Center<T>() where T : Component => Page<T>(FramePosition.Center);

    // Names on the shown rows of the centre page.
    internal static string Names<T>() where T : Component
    {
        Component page = Center<T>();
        // Inactive children are fetched and then filtered on activeSelf, so a hidden row is
        // skipped even when its page is active.
        var rows = page.GetComponentsInChildren<LeaderboardFrame>(true).Where(f => f.gameObject.activeSelf).Select(f => f.my_name.text);
        var tkRows = page.GetComponentsInChildren<TkFrame>(true).Where(f => f.gameObject.activeSelf).Select(f => f.my_name.text);
        // Both uGUI and tk frames are joined, so Names works on either page type; a tk page of
        // four rows whose last is an empty invite slot yields "Ann,Bob,Player,".
        return string.Join(",", rows.Concat(tkRows));
    }

    static LeaderboardTabs Tab(TabLeaderbordName name)
    {
        return Controller.GetComponentsInChildren<LeaderboardTabs>(true).First(t => t.myName == name);
    }

    // Clicks a tab and waits for the centre page to show the expected names.
    static void ShowTab<T>(TabLeaderbordName name, string names) where T : Component
    {
        Tab(name).Click();
        // The failure message repeats the names actually found.
        Assert.True(Until(() => Names<T>() == names, 5), name + ": " + Names<T>());
    }

    // Pages right (or left) and waits until every page has ended its slide.
    static void Slide(bool right)
    {
        if (right) Controller.RightClick(); else Controller.LeftClick();
        // Waiting for the slide to start comes first; without it the next wait could pass before
        // the pages ever move.
        Assert.True(Until(() => Controller.isMoving, 5), "the pages slide");
        Assert.True(Until(() => !Controller.isMoving, 10), "the slide ends");
    }

    [Fact]
    public void LeaderboardOpensSwitchesTabsAndSlidesPages()
    {
        Window(WindowType.Leaderboard, r => Board(r, 3));
        StartGame();
        // Passing true opens the leaderboard window; false, near the end of the test, closes it.
        Provider.Instance.ApplicationManager.SendLeaderBoard(true);
        Assert.True(Until(() => Names<LeaderboardPage>() == "Ann,Bob,Player", 5), "friends: " + Names<LeaderboardPage>());
        Assert.Equal(Color.green, Tab(TabLeaderbordName.Friends).title.color);
        // Looks only at active rows of the page in the Center slot, matching on user_id.
        LeaderboardFrame RowOf(string id) => Center<LeaderboardPage>().GetComponentsInChildren<LeaderboardFrame>().First(f => f.user_id == id);
        // Row "1" keeps its brag object active while both its brag and send buttons are disabled.
        Assert.False(RowOf("1").bragImage.interactable || RowOf("1").sendGiftImage.interactable);
        Assert.True(RowOf("1").bragButton.activeSelf);
        ShowTab<LeaderboardPage>(TabLeaderbordName.World, "Eve,Ann,Bob");
        Assert.False(RowOf("2").bragButton.activeSelf);
        Assert.NotEqual(Color.green, Tab(TabLeaderbordName.Friends).title.color);
        // Paging right on the World tab brings up its next page and leaves the new centre page at
        // x 0.
        Slide(true);
        Assert.Equal("Player,Carl,Dana", Names<LeaderboardPage>());
        Assert.Equal(0, Center<LeaderboardPage>().transform.position.x);
        Slide(false);
        Assert.Equal("Eve,Ann,Bob", Names<LeaderboardPage>());
        ShowTab<LeaderboardPage>(TabLeaderbordName.Country, "Eve,Player,Carl");
        // the club's own row (Carl's on the country tab) can neither send nor brag; brag follows Facebook
        ShowTab<LeaderboardPage>(TabLeaderbordName.Club, "Ann,Bob,Player");
        Assert.True(RowOf("1").bragButton.activeSelf);
        Assert.False(RowOf("1").bragImage.interactable || RowOf("1").sendGiftImage.interactable);
        Assert.True(RowOf("2").bragImage.interactable && RowOf("2").sendGiftImage.interactable);
        Assert.False(RowOf("3").bragImage.interactable);
        ShowTab<LeaderboardPage>(TabLeaderbordName.AllBuddies, "Ann,Bob");
        ShowTab<LeaderboardPage>(TabLeaderbordName.Online, "Ann");
        Provider.Instance.ApplicationManager.SendLeaderBoard(false);
        EngineHost.RunFrame();
        Assert.False(IsOpen(WindowType.Leaderboard));
    }

    [Fact]
    public void PagingStopsAtBothEndsAndWaitsForTheSlide()
    {
        Window(WindowType.Leaderboard, r => Board(r, 3));
        StartGame();
        Provider.Instance.ApplicationManager.SendLeaderBoard(true);
        ShowTab<LeaderboardPage>(TabLeaderbordName.World, "Eve,Ann,Bob");
        Component first = Center<LeaderboardPage>();
        // Paging left from the first page must not move anything; after 10 frames the same page is
        // still centred.
        Controller.LeftClick();
        EngineHost.RunFrames(10);
        Assert.Same(first, Center<LeaderboardPage>());
        Controller.RightClick();
        Assert.True(Until(() => Controller.isMoving, 5));
        // a tab click during the slide resets the list but keeps the tab
        LeaderboardList list = UnityEngine.Object.FindObjectOfType<LeaderboardList>();
        // The list is pushed to y 300 so the reset by the tab click can be seen.
        list.transform.localPosition = new Vector3(0, 300, 0);
        Tab(TabLeaderbordName.Friends).Click();
        Assert.Equal(0, list.transform.localPosition.y);
        // curTad stays World although Friends was clicked mid-slide.
        Assert.Equal(TabLeaderbordName.World, Controller.curTad);
        Assert.True(Until(() => !Controller.isMoving, 10));
        Slide(true);
        // World's second page holds one entry, so paging right again must do nothing.
        Assert.Equal("Frank", Names<LeaderboardPage>());
        Component last = Center<LeaderboardPage>();
        Controller.RightClick();
        EngineHost.RunFrames(20);
        Assert.False(Controller.isMoving);
        Assert.Same(last, Center<LeaderboardPage>());
    }

    [Fact]
    public void LeavingTheClubHidesItsTabAndGoesBackToFriends()
    {
        Window(WindowType.Leaderboard, r => Board(r, 3));
        StartGame();
        Provider.Instance.ApplicationManager.SendLeaderBoard(true);
        ShowTab<LeaderboardPage>(TabLeaderbordName.Club, "Ann,Bob,Player");
        // Leaving the club through the connection manager must hide the Club tab and fall back to
        // Friends.
        Provider.Instance.ConnectionManager.LeaveClub("1");
        Assert.True(Until(() => !Tab(TabLeaderbordName.Club).gameObject.activeSelf, 5));
        Assert.Equal(TabLeaderbordName.Friends, Controller.curTad);
        Assert.True(Until(() => Names<LeaderboardPage>() == "Ann,Bob,Player", 5));
        Assert.Equal(Color.green, Tab(TabLeaderbordName.Friends).title.color);
    }

    [Fact]
    public void RalriRenPagesFillInviteSlotsAndSlideBuddiesApart()
    {
        Window(WindowType.Leaderboard, r => Board(r, 4, true));
        StartGame();
        Provider.Instance.ApplicationManager.SendLeaderBoard(true);
        Assert.True(Until(() => Names<RalriRen.LeaderboardPage>() == "Ann,Bob,Player,", 5), Names<RalriRen.LeaderboardPage>());
        TkFrame[] rows = Center<RalriRen.LeaderboardPage>().GetComponentsInChildren<TkFrame>();
        // friends show send chips and brag at the first two button places; the empty place invites
        Assert.Equal(Controller.buttonsMask[1], rows[0].buttonHolder[2].transform.localPosition);
        // The fourth row has no entry: its invite button shows and its photo is hidden.
        Assert.True(rows[3].buttonHolder[0].gameObject.activeSelf && !rows[3].photo.activeSelf);
        // Lowered after loading so the buddies tab then fills one row per page: Ann first, Bob
        // after a slide.
        Controller.perPage = 1;
        ShowTab<BuddyPage>(TabLeaderbordName.AllBuddies, "Ann");
        Component friends = Center<RalriRen.LeaderboardPage>();
        Slide(true);
        Assert.Equal("Bob", Names<BuddyPage>());
        // Sliding the buddy pages leaves the RalriRen friends page in its slot.
        Assert.Same(friends, Center<RalriRen.LeaderboardPage>());
        // Bob is the last buddy page, so paging right again must not start a slide.
        Controller.RightClick();
        EngineHost.RunFrames(20);
        Assert.False(Controller.isMoving);
    }

    [Fact]
    public void BragAsksToConnectFacebookOrBragsWithLoginTypeOne()
    {
        Window(WindowType.Leaderboard, r => Board(r, 3));
        Window(WindowType.ConnectToFacebookPopup, r => { });
        StartGame();
        Provider.Instance.ApplicationManager.SendLeaderBoard(true);
        Assert.True(Until(() => Names<LeaderboardPage>() == "Ann,Bob,Player", 5), Names<LeaderboardPage>());
        LeaderboardFrame ann = Center<LeaderboardPage>().GetComponentsInChildren<LeaderboardFrame>().First(f => f.user_id == "2");
        Assert.True(ann.bragImage.interactable);
        // Without a login type of 1, brag swaps the leaderboard for the connect-to-Facebook
        // window.
        ann.SendBragClick();
        Assert.True(IsOpen(WindowType.ConnectToFacebookPopup) && !IsOpen(WindowType.Leaderboard));
        PlayerPrefs.SetInt("LoginType", 1);
        // With LoginType 1 the same row brags, and a message window confirms it.
        ann.SendBragClick();
        Assert.True(Until(() => (WindowText(WindowType.ViewMessage) ?? "").StartsWith("You bragged to Ann"), 5));
    }

    // The invite button of Ann's row on the buddies tab.
    static void InviteAnn()
    {
        Provider.Instance.ApplicationManager.SendLeaderBoard(true);
        // Sets the tab directly instead of clicking it, then waits for the buddy names.
        Controller.SetTab(TabLeaderbordName.AllBuddies);
        Assert.True(Until(() => Names<BuddyPage>() == "Ann,Bob", 5));
        // Clicks the invite button, buttonHolder[0], on user "2"'s row.
        Center<BuddyPage>().GetComponentsInChildren<TkFrame>().First(f => f.user_id == "2").buttonHolder[0].Click();
    }

    static string Pvp(string type, int sender) =>
        new JObject { ["type"] = type, ["aaid"] = "77", ["sender"] = new JObject { ["id"] = sender.ToString(), ["photo"] = "http://127.0.0.1:7101/img/p.png" } }.ToString();

    [Fact]
    public void OneOnOneInviteWaitsRefusesRepeatsAndIsAnswered()
    {
        Window(WindowType.Leaderboard, r => Board(r, 3, true));
        Window(WindowType.PvPGameRequest_Wait, r => { var w = r.AddComponent<PvpGameRequestWaitPopUp>(); w.senderPhoto = w.playerPhoto = r; });
        Window(WindowType.PvPDecline, r => Button<PvpFailButton>("ok", r.transform));
        Window(WindowType.PvPGameRequest, r =>
        {
            var p = r.AddComponent<PvpGameRequestPopUp>();
            p.senderPhoto = Go("a", r.transform);
            p.playerPhoto = Go("b", r.transform);
            p.ignorButton = Add<tk2dUIItem>("ignore", r.transform);
            p.acceptButton = Add<tk2dUIItem>("accept", r.transform);
            p.closeButton = Add<tk2dUIItem>("close", r.transform);
            p.bgButton = Add<tk2dUIItem>("bg", r.transform);
        });
        StartGame();
        InviteAnn();
        Assert.True(IsOpen(WindowType.PvPGameRequest_Wait));
        // Server.Events is keyed by user id; the invite must reach user 2 as a "1x1" event.
        Assert.True(Until(() => Server.Events.ContainsKey(2) && Server.Events[2].Any(e => (string)e["type"] == "1x1"), 5));
        // the answer: refused, the decline shows and closes
        Server.PostEvent(1, Pvp("1x1_refuse", 2));
        Assert.True(Until(() => IsOpen(WindowType.PvPDecline) && !IsOpen(WindowType.PvPGameRequest_Wait), 5));
        Click(UnityEngine.Object.FindObjectOfType<PvpFailButton>());
        // Closing the decline sets the player's pvpFailed flag.
        Assert.True(Player.pvpFailed && !IsOpen(WindowType.PvPDecline));
        // a repeat within 60 s is refused at once
        InviteAnn();
        Assert.False(IsOpen(WindowType.PvPGameRequest_Wait));
        // No wait window opens for the repeat, but the decline still shows.
        Assert.True(Until(() => IsOpen(WindowType.PvPDecline), 5));
        // invited by Carl (refused), then by Dana (accepted)
        foreach (int sender in new[] { 4, 5 })
        {
            // Each invite is posted to id 1 as coming from sender 4 or 5.
            Server.PostEvent(1, Pvp("1x1", sender));
            Assert.True(Until(() => IsOpen(WindowType.PvPGameRequest), 5));
            // Sender 4 is ignored and sender 5 accepted; each answer must then appear in
            // Server.Events under that sender's id.
            Click(GameObject.Find(sender == 4 ? "ignore" : "accept").GetComponent<tk2dUIItem>());
            string type = sender == 4 ? "1x1_refuse" : "1x1_accept";
            Assert.True(Until(() => Server.Events.ContainsKey(sender) && Server.Events[sender].Any(e => (string)e["type"] == type), 5), type);
        }
    }
}
