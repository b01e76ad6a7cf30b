/*
 * Pages through the club's member list with three frames that slide left or right. Start requests
 * page 1 for the Center frame. Each arrow click or swipe is accepted only when no move is running
 * and the target page is in range. It changes the page, requests that page for the Left or Right
 * frame, and raises OnMove. Each successful reply sets pageCount and raises OnSetFramePeople with
 * the people and the frame's current slot.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Event data: one page of people and the frame slot they are meant for.
/// </summary>
public class SetMemberFrame : EventArgs
{
    public ClubPeople.People[] pagePeople;
    public FramePosition position;

    public SetMemberFrame(ClubPeople.People[] people, FramePosition new_position)
    {
        pagePeople = people;
        position = new_position;
    }
}

public class ProClubViewMembers : Singleton<ProClubViewMembers>
{
    public static float step = 1470;
    public tk2dUIItem leftArrow;
    public tk2dUIItem rightArrow;
    private int page = 0;
    private int pageCount;
    int moveEndCounter = 0;
    bool isMoving = false;
    public static event EventHandler<FrameMove> OnMove;
    public static event EventHandler<SetMemberFrame> OnSetFramePeople;


    public ClubPeople users;

    private static FramePosition curPosition;
    // Slots the frames have moved on by since the first page: 1 for each move left, 2 for each move
    // right (the frames' own step), so a page's slot can be followed until its answer comes.
    private int moves;
    private int lastMove;
    private void GetUsersDone()
    {
        // Position is the slot, at answer time, of the frame the request was made for.
        SetFrameMembers(new SetMemberFrame(users.people, curPosition));
    }

    private void OnEnable()
    {
        ClubMembersPage.OnMoveEnd += MoveEnd;

        leftArrow.OnClick += LeftClick;
        rightArrow.OnClick += RightClick;
    }

    private void OnDisable()
    {
        ClubMembersPage.OnMoveEnd -= MoveEnd;

        leftArrow.OnClick -= LeftClick;
        rightArrow.OnClick -= RightClick;
    }

    private void Start()
    {
        SetClubUsers("1", FramePosition.Center);

        SwipeController swipeController = GetComponent<SwipeController>();
        swipeController.OnSwipeLeft = LeftClick;
        swipeController.OnSwipeRight = RightClick;

    }

    private void MoveEnd(object sender, EventArgs e)
    {
        // Counts OnMoveEnd calls. The third one ends the move, frees the arrows and adds the
        // move's slot shift to moves.
        moveEndCounter++;
        if (moveEndCounter == 3)
        {
            isMoving = false;
            moveEndCounter = 0;
            moves += lastMove;
        }

    }

    private void SetClubUsers(string page, FramePosition position)
    {
        int movesAtRequest = moves;
        GetClubUsers(page, responce =>
        {
            // Moves finished between request and reply shift the target slot. For example, a move
            // of 2 shifts the slot index by 2, modulo 3.
            curPosition = (FramePosition)(((int)position + moves - movesAtRequest) % 3);
            SetClubUsers(responce);
        });
    }

    private void GetClubUsers(string page, Action<string> onReply, string order = "xp")
    {
        Provider.Instance.ConnectionManager.GetClubUsers(onReply, page, order, Singleton<DirectoryHolder>.Instance.userData.club.id, "4");
    }

    private void SetClubUsers(string responce)
    {
        users = JsonConvert.DeserializeObject<ClubPeople>(responce);
        if (users != null)
        {
            if (users.success)
            {
                // pageCount is the last zero-based page. 10 members at 4 per page gives ceil(2.5)
                // - 1 = 2, so pages 0 to 2.
                pageCount = Convert.ToInt32(Math.Ceiling((double)users.total / users.perPage)) - 1;
                GetUsersDone();
            }
            else
            {
                Debug.LogError("[CreateClub] [SetImagesPaths] Error load image path: " + responce);
            }
        }
    }

    private void SetFrameMembers(SetMemberFrame e)
    {
        if (OnSetFramePeople != null)
            OnSetFramePeople(this, e);
    }

    private void LeftClick()
    {
        if (page > 0 && !isMoving)
        {
            page--;
            isMoving = true;
            lastMove = 1;
            // page is zero-based here, while the request uses page + 1.
            SetClubUsers((page + 1).ToString(), FramePosition.Left);
            Move(new FrameMove(true));
        }
    }

    private void RightClick()
    {
        if (page < pageCount && !isMoving)
        {
            page++;
            isMoving = true;
            // lastMove is added to moves only when the move ends. A reply that arrives mid-move is
            // placed using the earlier count.
            lastMove = 2;
            SetClubUsers((page + 1).ToString(), FramePosition.Right);
            Move(new FrameMove(false));
        }
    }

    private void Move(FrameMove e)
    {
        if (OnMove != null)
            OnMove(this, e);
    }
}
