global using Leaderboard = LeaderBoardController;
using System;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Drives the leaderboard: asks the server for the page of the current tab and hands it to the
/// page in the slot it goes to, then slides the pages. The RalriRen pages reach the same
/// controller as Leaderboard.Instance.
/// </summary>
public class LeaderBoardController : SingletonCustom<LeaderBoardController>
{
    public event EventHandler<FrameMove> OnMove;
    /// <summary>Slides the buddy pages of the tk2d screen; where it has none, OnMove slides.</summary>
    public event EventHandler<FrameMove> OnBuddiesMove;
    public event EventHandler<SetPage<FriendsLeaderboard.Friend>> OnSendFriendsLeaderboard;
    public event EventHandler<SetPage<CountryLeaderboard.Country>> OnSendCountryLeaderboard;
    public event EventHandler<SetPage<WorldLeaderboard.World>> OnSendWorldLeaderboard;
    public event EventHandler<SetPage<Buddies.Buddy>> OnSendBuddies;
    public event EventHandler<SetPage<ClubLeaderboard.Club>> OnSendClubLeaderboard;

    public TabLeaderbordName curTad = TabLeaderbordName.Friends;
    /// <summary>Rows a page holds: as many as each page has frames.</summary>
    public int perPage = 10;
    /// <summary>Where a row's first, second ... shown button goes (RalriRen.LeaderboardFrame).</summary>
    public Vector3[] buttonsMask = { new Vector3(-110, 0, -1), new Vector3(0, 0, -1), new Vector3(110, 0, -1) };

    [HideInInspector]
    public bool isMoving;
    /// <summary>Set with tempOpenSendChips when a send-chips click had to wait for the store.</summary>
    [HideInInspector]
    public bool openBeforeInitInApp;
    [HideInInspector]
    public OpenSendChipsButton tempOpenSendChips;

    private int page;
    private int rowsOnPage;
    private int total = -1;
    private int request;
    private bool loading;
    private int moveEnds;

    private void OnEnable()
    {
        LeaderboardPage.OnMoveEnd += PageMoveEnd;
        RalriRen.LeaderboardPage.OnMoveEnd += PageMoveEnd;
        RalriRen.LeaderboardBuddyPage.OnMoveEnd += PageMoveEnd;
        isMoving = false;
        moveEnds = 0;
    }

    private void OnDisable()
    {
        LeaderboardPage.OnMoveEnd -= PageMoveEnd;
        RalriRen.LeaderboardPage.OnMoveEnd -= PageMoveEnd;
        RalriRen.LeaderboardBuddyPage.OnMoveEnd -= PageMoveEnd;
    }

    private void Start()
    {
        SetTab(curTad);
    }

    /// <summary>Shows the first page of the tab in the centre slot.</summary>
    public void SetTab(TabLeaderbordName tab)
    {
        curTad = tab;
        page = 0;
        total = -1;
        loading = false;
        Load(0, FramePosition.Center, false);
    }

    /// <summary>Back to the friends tab, e.g. when the club tab goes away.</summary>
    public void ResetToFriendsState()
    {
        isMoving = false;
        moveEnds = 0;
        if (SingletonCustom<LeaderboardTopButtonController>.Instance != null)
        {
            SingletonCustom<LeaderboardTopButtonController>.Instance.SendButton(TabLeaderbordName.Friends);
        }
        else
        {
            SetTab(TabLeaderbordName.Friends);
        }
    }

    /// <summary>The previous page comes in from the left.</summary>
    public void LeftClick()
    {
        if (page > 0 && !isMoving && !loading)
        {
            Load(page - 1, FramePosition.Left, true);
        }
    }

    /// <summary>The next page comes in from the right, if there is one.</summary>
    public void RightClick()
    {
        bool more = total >= 0 ? (page + 1) * perPage < total : rowsOnPage >= perPage;
        if (more && !isMoving && !loading)
        {
            Load(page + 1, FramePosition.Right, false);
        }
    }

    private void Load(int newPage, FramePosition slot, bool moveLeft)
    {
        int id = ++request;
        string board = BoardName(curTad);
        loading = true;
        Provider.Instance.ConnectionManager.GetLeaderboard(board, newPage + 1, perPage, delegate(string reply)
        {
            if (id != request || this == null)
            {
                return;
            }
            loading = false;
            if (ShowPage(board, reply, slot) && slot != FramePosition.Center)
            {
                page = newPage;
                Slide(moveLeft);
            }
        });
    }

    private static string BoardName(TabLeaderbordName tab)
    {
        switch (tab)
        {
            case TabLeaderbordName.Country: return "country";
            case TabLeaderbordName.World: return "world";
            case TabLeaderbordName.Club: return "club";
            case TabLeaderbordName.AllBuddies: return "buddies";
            case TabLeaderbordName.Online: return "online";
            default: return "friends";
        }
    }

    /// <summary>Raises the tab's event for the slot; false when the reply has no rows for a new page.</summary>
    private bool ShowPage(string board, string reply, FramePosition slot)
    {
        try
        {
            switch (board)
            {
                case "friends":
                    FriendsLeaderboard friends = JsonConvert.DeserializeObject<FriendsLeaderboard>(reply);
                    return Send(OnSendFriendsLeaderboard, friends != null && friends.success ? friends.top_chips_friends : null, slot);
                case "country":
                    CountryLeaderboard country = JsonConvert.DeserializeObject<CountryLeaderboard>(reply);
                    return Send(OnSendCountryLeaderboard, country != null && country.success ? country.top_chips_country : null, slot);
                case "world":
                    WorldLeaderboard world = JsonConvert.DeserializeObject<WorldLeaderboard>(reply);
                    return Send(OnSendWorldLeaderboard, world != null && world.success ? world.top_chips_world : null, slot);
                case "club":
                    ClubLeaderboard club = JsonConvert.DeserializeObject<ClubLeaderboard>(reply);
                    return Send(OnSendClubLeaderboard, club != null && club.success ? club.top_chips_club : null, slot);
                default:
                    Buddies buddies = JsonConvert.DeserializeObject<Buddies>(reply);
                    if (buddies == null || !buddies.success)
                    {
                        return false;
                    }
                    total = buddies.bTotal;
                    return Send(OnSendBuddies, buddies.buddies, slot);
            }
        }
        catch (JsonException ex)
        {
            Debug.LogError("[LeaderBoardController] bad reply for " + board + ": " + ex.Message);
            return false;
        }
    }

    /// <summary>The rows go out as a page of perPage places; the empty places are null.</summary>
    private bool Send<T>(EventHandler<SetPage<T>> handler, T[] rows, FramePosition slot) where T : class
    {
        if (rows == null || (rows.Length == 0 && slot != FramePosition.Center))
        {
            return false;
        }
        rowsOnPage = rows.Length;
        T[] frame = new T[perPage];
        Array.Copy(rows, frame, Math.Min(rows.Length, perPage));
        if (handler != null)
        {
            handler(this, new SetPage<T>(frame, slot));
        }
        return true;
    }

    private void Slide(bool moveLeft)
    {
        bool buddies = curTad == TabLeaderbordName.AllBuddies || curTad == TabLeaderbordName.Online;
        EventHandler<FrameMove> move = buddies && OnBuddiesMove != null ? OnBuddiesMove : OnMove;
        if (move == null)
        {
            return;
        }
        // Every page that slides raises its OnMoveEnd once; the slide is over after the last.
        moveEnds = move.GetInvocationList().Length;
        isMoving = true;
        move(this, new FrameMove(moveLeft));
    }

    private void PageMoveEnd(object sender, EventArgs e)
    {
        if (moveEnds > 0 && --moveEnds == 0)
        {
            isMoving = false;
        }
    }
}
