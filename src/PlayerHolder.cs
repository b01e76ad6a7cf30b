/*
 * Singleton holding the current player's session state: user info, game and room data, profile,
 * queued sit-n-go winners and an outgoing pvp ready message. Balance lives in two places that are
 * kept equal. Assigning userInfo copies its balance into the private userData. The
 * OnUpdateBallance event writes a new amount into both copies; it is subscribed in Start and
 * removed in OnDisable. pokerType is persisted through PlayerPrefs, unlike the other fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contains data of the user.
/// </summary>
public class PlayerHolder : Singleton<PlayerHolder> {

    public string gameType;

    /// <summary>
    /// Reads and writes PlayerPrefs key "pokerType"; it returns an empty string if the key was
    /// never set.
    /// </summary>
    public string   pokerType
    {
        get { return PlayerPrefs.GetString("pokerType");  }
        set { PlayerPrefs.SetString("pokerType", value); }
    }
    
    public UserState userState;

    [SerializeField]
    private UserInfo info;
    /// <summary>
    /// The setter calls OnInitUserInfo, so the assigned value must be non-null and Balance updates
    /// at once.
    /// </summary>
    public UserInfo userInfo
    {
        get{ return info; }
        set { info = value; OnInitUserInfo();}
    }
    private CurrentUserData userData = new CurrentUserData();
    
    public CurrentUserInfo currentUserInfo;

    public GameInfo gameInfo;

    public RoomInfo roomInfo;

    public UserProfile userProfile;

    [HideInInspector]
    public bool pvpFailed = false;

    public DateTime timeBonusDate = new DateTime();

    /// <summary>
    /// 3 is only the initial capacity; the queue grows past it.
    /// </summary>
    private Queue<SitNGoWinner> sngWinner = new Queue<SitNGoWinner>(3);

    public Queue<SitNGoWinner> GetWinners {
        get {
            return sngWinner;
        }
    }

    public int WinnerCount
    {
        get { return sngWinner.Count; }
    }

    public event EventHandler OnInit;

    public void SendOnInit()
    {
        if (OnInit != null)
            OnInit(this, new EventArgs());
    }

    public event EventHandler OnLevelUp;

    public void LevelUp()
    {
        if (OnLevelUp != null)
            OnLevelUp(this, EventArgs.Empty);
    }

    public int MessageReciverId { get; private set; }

    public decimal Balance
    {
        get { return userData.balance; }
    }

    private void Start()
    {
        Provider.Instance.EventManager.OnUpdateBallance += EventManager_OnUpdateBallance; 
    }

    private void OnDisable()
    {
        Provider.Instance.EventManager.OnUpdateBallance -= EventManager_OnUpdateBallance;
    }

    private void OnInitUserInfo()
    {
        userData.balance = userInfo.balance;
    }

    private void EventManager_OnUpdateBallance(decimal money)
    {
        userData.balance = money;
        userInfo.balance = money;
    }

    public void AddSNGWinner(SitNGoWinner winner)
    {
        Debug.Log("<color=red>AddSNGWinner</color>: " + sngWinner.Count);
        sngWinner.Enqueue(winner);
    }

    /// <summary>
    /// Dequeue throws when the queue is empty, so check WinnerCount first.
    /// </summary>
    public SitNGoWinner GetSNGWinner()
    {
        Debug.Log("<color=red>GetSNGWinner</color>: " + sngWinner.Count);
        return sngWinner.Dequeue();
    }

    /// <summary>
    /// The level only ever rises, while xp is added every time. For example, at level 3, an update
    /// with level 4 and xp 50 saves level 4, raises OnLevelUp and adds 50 xp; an update with level
    /// 3 only adds the xp.
    /// </summary>
    public void UpdateLevel(GetXP update)
    {
        if(userInfo.level < update.level)
        {
            userInfo.level = update.level;
            Singleton<PopupViewManager>.Instance.SaveLevelUp(userInfo.level);
            LevelUp();
        }
            userInfo.xp += update.xp;
    }

    /// <summary>
    /// Linear search over the current game's players. It logs and returns an empty string when the
    /// id is absent or gameInfo or players is null.
    /// </summary>
    public string GetUserPhoto(int userId)
    {
		if(gameInfo != null && gameInfo.players != null)
		{
			foreach(var item in gameInfo.players)
			{
				if(item.id == userId)
				{
					return item.photo;
				}
			}
		}
        Debug.LogError("Invalid id");
        return string.Empty;
    }

    public void ChangeMessageReciver()
    {
        MessageReciverId = userProfile.info.id;
    }

    public PvpRoomReady pvpRoomData = new PvpRoomReady();

    /// <summary>
    /// Builds a "1x1_ready" message addressed only to the sender. The server id comes from the
    /// first configured server, and the room name is "&lt;own name&gt; VS &lt;sender name&gt;",
    /// e.g. "A VS B".
    /// </summary>
    public void SetPvpRoomData(string senderId, string aaid, string senderName, string roomId)
    {
        pvpRoomData.receivers = new string[1]{senderId};
        pvpRoomData.message = new PvpRoomReady.Message();
        pvpRoomData.message.type = "1x1_ready";
        pvpRoomData.message.gameType = Singleton<PlayerHolder>.Instance.gameType;
        pvpRoomData.message.serverId = Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers[0].id.ToString();
        pvpRoomData.message.aaid = aaid;
        pvpRoomData.message.roomName = userInfo.userName + " VS " + senderName;
        pvpRoomData.message.roomId = roomId;
    }
}
