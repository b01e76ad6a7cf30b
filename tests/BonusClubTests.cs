/*
 * Builds the daily bonus, the jackpot viewer and winner window, and the club manager as
 * GameObjects in code, starts the game against the server the tests control, and checks what these
 * components show and what they change on that server and in the player's data. Each builder
 * creates its root inactive, fills the component's fields (private ones by name through Set) and
 * only then activates it, so the component starts with every field in place. Checks that wait on
 * the network go through Until with a limit. Checks on local state run after a fixed number of
 * frames.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Daily bonus, jackpot, club manager.</summary>
public class BonusClubTests : GameTest
{
    /// <summary>
    /// The frame is created inactive so its count Text is attached before the component becomes
    /// active.
    /// </summary>
    static DailyBonusFrame Frame(string name, Transform parent)
    {
        DailyBonusFrame f = Go(name, parent, false).AddComponent<DailyBonusFrame>();
        f.count = Add<Text>("count", f.transform);
        f.gameObject.SetActive(true);
        return f;
    }

    /// <summary>
    /// Assembles a DailyBonus under an inactive root: four frames, the day slider, the total and xp
    /// texts, and five day elements. Each day element has an Animation and a private _chip Image
    /// set by field name. The root is activated last, after every field is filled.
    /// </summary>
    static DailyBonus Bonus()
    {
        GameObject root = Go("dailyBonus", null, false);
        DailyBonus b = root.AddComponent<DailyBonus>();
        b.baseDailyChips = Frame("base", root.transform);
        b.friendsDailyBonus = Frame("friends", root.transform);
        b.daysInRowBonus = Frame("days", root.transform);
        b.vipBonus = Frame("vip", root.transform);
        b.daySlider = Add<Slider>("slider", root.transform);
        b.dailyTotal = Add<Text>("total", root.transform);
        b.xpBonus = Add<Text>("xp", root.transform);
        b.days = Enumerable.Range(0, 5).Select(i =>
        {
            GameObject day = Go("day" + i, root.transform, false);
            day.AddComponent<Animation>();
            DayInRowElement d = day.AddComponent<DayInRowElement>();
            Set(d, "_chip", Add<Image>("chip", day.transform));
            day.SetActive(true);
            return d;
        }).ToArray();
        root.SetActive(true);
        return b;
    }

    [Fact]
    public void DailyBonusShowsTheCollectedBonusOnceThenClearsIt()
    {
        StartGame();
        DailyBonus b = Bonus();
        EngineHost.RunFrames(70);
        // The four frame counts add up to the total checked next: 1000 + 200 + 400 + 0 = 1600.
        Assert.Equal(new[] { "1000", "200", "400", "0" }, new[] { b.baseDailyChips, b.friendsDailyBonus, b.daysInRowBonus, b.vipBonus }.Select(f => f.count.text));
        Assert.Equal("1600", b.dailyTotal.text);
        Assert.Equal("10", b.xpBonus.text);
        Assert.Equal(0.5f, b.daySlider.value, 3);
        // The first three of the five day chips stay fully opaque and the last two show at alpha
        // 0.5.
        Assert.Equal(new[] { 1f, 1f, 1f, 0.5f, 0.5f }, b.days.Select(d => Get<Image>(d, "_chip").color.a));
        // Showing the bonus clears daily_bonus from the stored user data, so a second DailyBonus
        // built afterwards shows 0 base chips.
        Assert.Null(Singleton<DirectoryHolder>.Instance.userData.bonuses.daily_bonus);
        DailyBonus again = Bonus();
        EngineHost.RunFrames(2);
        Assert.Equal("0", again.baseDailyChips.count.text);
    }

    [Fact]
    public void DailyBonusXpCrossingTheNextLevelShowsTheLevelUp()
    {
        // LevelUp is registered before the start so the level-up caused by the bonus xp has a
        // window to open.
        Window(WindowType.LevelUp, root => Set(root.AddComponent<LevelUpPopUp>(), "text", Add<Text>("text", root.transform)));
        StartGame("device-dana-0005");
        Bonus();
        EngineHost.RunFrames(2);
        Assert.True(IsOpen(WindowType.LevelUp));
        // After the bonus the player stands at level 3 with 255 xp, and the server's user 5 holds
        // the same level.
        Assert.Equal((3, 255, 3), (Player.userInfo.level, Player.userInfo.xp, Server.User(5).level));
    }

    // JackpotWinner: two card images, hidden until a winner's cards are shown
    internal static void JackpotWindow(GameObject r)
    {
        JackpotWinner w = r.AddComponent<JackpotWinner>();
        w.cards = new[] { Go("card0", r.transform, false).AddComponent<Image>(), Go("card1", r.transform, false).AddComponent<Image>() };
        w.playerName = Add<Text>("name", r.transform);
        w.combination = Add<Text>("combination", r.transform);
        w.chips = Add<Text>("chips", r.transform);
        w.photo = Go("photo", r.transform);
        // shareButton is private and set by name; the test later reaches the same FbPostButton
        // through GetComponentInChildren.
        Set(w, "shareButton", Add<FbPostButton>("share", r.transform));
    }

    [Fact]
    public void JackpotIsShownAndAWinnerOpensWithCardsAndShares()
    {
        Window(WindowType.JackpotWinner, JackpotWindow);
        StartGame();
        JackpotViewer viewer = Go("jackpot", null, false).AddComponent<JackpotViewer>();
        viewer.jackpotValue = Add<Text>("value", viewer.transform);
        viewer.gameObject.SetActive(true);
        // The viewer first shows the server's starting jackpot followed by " $". A jackpot event
        // posted for user 1 then replaces it with 1300000 $.
        Assert.True(Until(() => viewer.jackpotValue.text == "1250000 $", 5));
        Server.PostEvent(1, "{\"type\":\"jackpot\",\"amount\":\"1300000\"}");
        Assert.True(Until(() => viewer.jackpotValue.text == "1300000 $", 5));
        Server.PostEvent(1, "{\"type\":\"jackpot_winner\",\"name\":\"Ann\",\"combination\":\"Royal Flush\",\"amount\":\"1250000\",\"photo\":\"" + Server.User(2).photo + "\",\"cards\":[\"ACE_HEARTS\",\"KING_HEARTS\"]}");
        Assert.True(Until(() => IsOpen(WindowType.JackpotWinner), 5));
        JackpotWinner winner = Object.FindObjectOfType<JackpotWinner>();
        // in the lobby, without the room's deck: no cards
        Assert.Equal(new[] { "Ann", "Royal Flush", "1250000 Chips" }, new[] { winner.playerName.text, winner.combination.text, winner.chips.text });
        Assert.All(winner.cards, c => Assert.False(c.gameObject.activeSelf));
        // _msg is read by name: the winner window holds a non-null message array once the event
        // has been handled.
        Assert.NotNull(Get<string[]>(winner, "_msg"));
        FbPostButton share = winner.GetComponentInChildren<FbPostButton>();
        Assert.Equal("Ann", share.userName);
        // Clicking share fills the Facebook post from the winner's name and the jackpot feed
        // picture. Publishing then fails, and the failure text appears in the ViewMessage window.
        share.Click();
        FbPostObject post = Provider.Instance.FacebookPost.fbMessage;
        Assert.Equal("Ann hit the jackpot!", post.FeedLinkDescription);
        Assert.EndsWith("/feeds/jackpot.png", post.FeedPicture);
        Assert.True(Until(() => WindowText(WindowType.ViewMessage) == "Sorry, the post could not be published.", 5));
    }

    static tk2dTextMesh TkText(string name, Transform parent)
    {
        return Add<tk2dTextMesh>(name, parent);
    }

    // The club manager: details, leave page, three tabs and three member pages of four.
    static ProClubManagerController Manager()
    {
        // Built inactive so the details, the leave page, the tabs and the member pages are all
        // wired before the controller starts.
        GameObject root = Go("clubManager", null, false);
        ProClubManagerController m = root.AddComponent<ProClubManagerController>();
        m.details = Add<ProClubDetails>("details", root.transform);
        // The seven private text fields of ProClubDetails are each set by name to their own
        // tk2dTextMesh child.
        foreach (string n in new[] { "header", "clubName", "clubRank", "clubBonus", "clubMembers", "clubRespect", "multiplier" })
            Set(m.details, n, TkText(n, m.details.transform));
        m.details.image = Go("image", m.details.transform);
        m.leave = Add<LeaveProClubPage>("leave", root.transform);
        m.leave.clubName = TkText("clubName", m.leave.transform);
        Button<LeaveClubButton>("leaveButton", m.leave.transform);
        // Of the three tabs, only the first starts with isActive set and its data object shown.
        // Clicking another tab must swap both.
        for (int i = 0; i < 3; i++)
        {
            ProClubTabButton tab = Button<ProClubTabButton>("tab" + i, root.transform);
            tab.startState = Go("start", tab.transform);
            tab.activState = Go("active", tab.transform);
            tab.data = Go("data", tab.transform, i == 0);
            tab.isActive = i == 0;
        }
        GameObject members = Go("members", root.transform);
        ProClubViewMembers view = members.AddComponent<ProClubViewMembers>();
        members.AddComponent<SwipeController>();
        view.leftArrow = Add<tk2dUIItem>("left", members.transform);
        view.rightArrow = Add<tk2dUIItem>("right", members.transform);
        // Pages 0, 1 and 2 get curPosition 0, 1 and 2 and stand at x = -step, 0 and +step. Each
        // page has four rows, so it can show at most four members.
        for (int p = 0; p < 3; p++)
        {
            ClubMembersPage page = Add<ClubMembersPage>("page" + p, members.transform);
            page.curPosition = (FramePosition)p;
            page.transform.position = new Vector3((p - 1) * ProClubViewMembers.step, 0, 0);
            page.rows = Enumerable.Range(0, 4).Select(i =>
            {
                Transform row = Go("row" + i, page.transform).transform;
                return new ClubMembersPage.Row { root = row.gameObject, photo = Go("photo", row), userName = TkText("name", row), level = TkText("level", row), balance = TkText("balance", row) };
            }).ToArray();
        }
        root.SetActive(true);
        return m;
    }

    /// <summary>
    /// Joins the names in the active rows of the page whose curPosition is Center. With six members
    /// in pages of four, the first page gives "Ann,Bob,Player,Dana" and the second gives
    /// "Carl,Frank", with two rows hidden.
    /// </summary>
    static string Members()
    {
        ClubMembersPage page = Object.FindObjectsOfType<ClubMembersPage>().First(p => p.curPosition == FramePosition.Center);
        return string.Join(",", page.rows.Where(r => r.root.activeSelf).Select(r => r.userName.text));
    }

    /// <summary>
    /// Simulates a drag at y = 300: a Began touch at fromX in one frame and an Ended touch at toX
    /// in the next. The mouse position moves with the touch so both inputs agree.
    /// </summary>
    static void Swipe(float fromX, float toX)
    {
        foreach (var phase in new[] { TouchPhase.Began, TouchPhase.Ended })
        {
            float x = phase == TouchPhase.Began ? fromX : toX;
            EngineHost.SetMousePosition(new Vector3(x, 300, 0));
            EngineHost.SetTouches(new Touch(new Vector2(x, 300), phase));
            EngineHost.RunFrame();
        }
    }

    [Fact]
    public void ClubManagerShowsDetailsPagesMembersAndLeaves()
    {
        Window(WindowType.ProClubManager_StartPage, r => { });
        StartGame();
        ProClubManagerController m = Manager();
        ProClubViewMembers view = Object.FindObjectOfType<ProClubViewMembers>();
        // Members() is passed as the failure message, so a timeout shows what the centre page
        // held.
        Assert.True(Until(() => m.details.header.text == "Royal Flush" && Members() == "Ann,Bob,Player,Dana", 5), Members());
        Assert.Equal(new[] { "Royal Flush", "3", "5%", "6", "1200", "x1.5", "Royal Flush" },
            new[] { m.details.clubName, m.details.clubRank, m.details.clubBonus, m.details.clubMembers, m.details.clubRespect, m.details.multiplier, m.leave.clubName }.Select(t => t.text));
        // tabs
        ProClubTabButton[] tabs = m.GetComponentsInChildren<ProClubTabButton>();
        Click(tabs[1]);
        Assert.True(tabs[1].data.activeSelf && tabs[1].isActive && !tabs[0].isActive && !tabs[0].data.activeSelf);
        // the manager hidden and shown again: the tabs still answer
        m.gameObject.SetActive(false);
        m.gameObject.SetActive(true);
        Click(tabs[2]);
        Assert.True(tabs[2].isActive && !tabs[1].isActive);
        // arrows and swipes, with the bounds
        Click(view.leftArrow);
        Assert.False(Get<bool>(view, "isMoving"));
        // a slow server: the page comes after the move has ended and goes to the frame moved to the centre
        lock (Get<object>(Server, "gate"))
        {
            Click(view.rightArrow);
            Assert.True(Until(() => !Get<bool>(view, "isMoving"), 10));
        }
        Assert.True(Until(() => Members() == "Carl,Frank", 10), Members());
        Assert.Equal(0, Object.FindObjectsOfType<ClubMembersPage>().First(p => p.curPosition == FramePosition.Center).transform.position.x);
        // Six members in pages of four make the second page the last, so the right arrow starts no
        // move here.
        Click(view.rightArrow);
        Assert.False(Get<bool>(view, "isMoving"));
        // A 50-unit drag starts no move. A 300-unit drag does and brings back the first page, and
        // a 400-unit drag the other way returns to the second.
        Swipe(600, 550);
        Assert.False(Get<bool>(view, "isMoving"));
        Swipe(600, 300);
        Assert.True(Get<bool>(view, "isMoving"));
        Assert.True(Until(() => !Get<bool>(view, "isMoving") && Members() == "Ann,Bob,Player,Dana", 10), Members());
        Swipe(300, 700);
        Assert.True(Until(() => !Get<bool>(view, "isMoving") && Members() == "Carl,Frank", 10), Members());
        // leave
        Click(Object.FindObjectOfType<LeaveClubButton>());
        Assert.True(Until(() => IsOpen(WindowType.ProClubManager_StartPage), 5));
        Assert.Null(Server.User(1).club);
        Assert.Null(Singleton<DirectoryHolder>.Instance.userData.club);
    }
}
