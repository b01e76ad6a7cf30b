using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Room scene's table: shows PlayerHolder.gameInfo's players on their seats (placesGame, in the
/// same order as UsersMover.controllers), keeps playerController on the player's own seat and
/// turns the table so that seat is in focus.
/// </summary>
public class RoomGameManager : SingletonCustom<RoomGameManager>
{
    public PlaceGame[] placesGame;
    /// <summary>
    /// Card objects by name ("QUEEN_HEARTS"); a missing one is made with the blank card art.
    /// </summary>
    public List<GameObject> cards = new List<GameObject>();
    public Sprite blankCard;
    public float rotateTime = 0.3f;

    [HideInInspector]
    public int selectedPlace = -1;
    [HideInInspector]
    public UserViewController playerController;

    private int ownSeat = -1;
    private bool shown;

    void Update()
    {
        GameInfo info = Singleton<PlayerHolder>.Instance.gameInfo;
        if (info == null || info.players == null)
        {
            return;
        }
        int myId = Singleton<PlayerHolder>.Instance.userInfo.id;
        RoomUser me = info.players.Find(p => p.id == myId);
        int seat = -1;
        for (int i = 0; i < placesGame.Length; i++)
        {
            RoomUser user = info.players.Find(p => p.placeId == placesGame[i].placeId);
            placesGame[i].rootObject.SetActive(user != null);
            if (placesGame[i].freePlace != null)
            {
                placesGame[i].freePlace.SetActive(user == null && me == null);
            }
            if (user != null)
            {
                UserViewController view = placesGame[i].rootObject.GetComponent<UserViewController>();
                view.userId = user.id;
                view.myName.text = user.userName;
                if (user == me)
                {
                    seat = i;
                }
            }
        }
        playerController = seat >= 0 ? placesGame[seat].rootObject.GetComponent<UserViewController>() : null;
        if (me == null)
        {
            Singleton<PlayerHolder>.Instance.userState = UserState.None;
        }
        else if (me.stack == null || me.stack.value == 0)
        {
            Singleton<PlayerHolder>.Instance.userState = UserState.NoMoney;
        }
        else if (Singleton<PlayerHolder>.Instance.userState == UserState.None || Singleton<PlayerHolder>.Instance.userState == UserState.NoMoney)
        {
            Singleton<PlayerHolder>.Instance.userState = UserState.SitIn;
        }
        if (seat != ownSeat && seat >= 0 && UsersMover.Instance != null)
        {
            // On entering a room where the player sits the table turns at once; sitting down later
            // turns it animated.
            if (shown)
            {
                StartCoroutine(UsersMover.Instance.RotateUsers(seat, rotateTime));
            }
            else
            {
                UsersMover.Instance.RotateUsers(seat);
            }
        }
        ownSeat = seat;
        shown = true;
    }

    /// <summary>
    /// The player's chips on the table, 0 when not seated.
    /// </summary>
    public decimal GetUserChips()
    {
        GameInfo info = Singleton<PlayerHolder>.Instance.gameInfo;
        RoomUser me = info != null && info.players != null ? info.players.Find(p => p.id == Singleton<PlayerHolder>.Instance.userInfo.id) : null;
        return me != null && me.stack != null ? me.stack.value : 0;
    }

    /// <summary>
    /// A free seat was picked: keeps the place for the sit-down and opens the buy-in dialog.
    /// </summary>
    public void SelectPlace(int place)
    {
        selectedPlace = place;
        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.SitDown);
    }

    public void SetSitOut(bool sitOut)
    {
        Provider.Instance.ConnectionManager.SitOut(sitOut);
    }

    public GameObject GetCard(string cardName)
    {
        GameObject card = cards.Find(c => c != null && c.name == cardName);
        if (card == null)
        {
            card = new GameObject(cardName);
            card.AddComponent<SpriteRenderer>().sprite = blankCard;
            card.SetActive(false);
            cards.Add(card);
        }
        return card;
    }
}
