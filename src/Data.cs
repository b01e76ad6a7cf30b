/*
 * Plain data holders with public fields and no behavior beyond constructors that copy their
 * arguments into fields. The classes derived from EventArgs carry values into event handlers; the
 * rest group values into nested object graphs, such as UseData holding Settings, Bonuses and lists
 * of Ignored and UserEvents, or GameInfo holding RoomUser players and their Actions. Several
 * nested classes share a name with a top-level or another nested class (Gift, Sender, Message,
 * Club, Achievements, Achievement), and inside the enclosing class the nested one wins, so one
 * name can stand for different shapes. No field is validated: counts, balances and strings hold
 * whatever was assigned.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

/// <summary>
/// Event payload for an incoming message and a user id. The four constructors differ only in which
/// extra field they set, and every field a constructor skips keeps its default. For example, new
/// MessageData(m, 5, 200m) leaves raiseAmount at 0 and text null, so a raiseAmount of 0 does not
/// tell a handler whether a raise value was supplied.
/// </summary>
public class MessageData : EventArgs
{
    public IncommingMessage message;
    public int userId;
    public decimal amount;
    public string text;
    public decimal raiseAmount;
    public MessageData(IncommingMessage message, int userId)
    {
        this.message = message;
        this.userId = userId;
    }

    public MessageData(IncommingMessage message, int userId, decimal amount)
    {
        this.message = message;
        this.userId = userId;
        this.amount = amount;
    }

    public MessageData(IncommingMessage message, int userId, decimal amount, decimal raiseAmount)
    {
        this.message = message;
        this.userId = userId;
        this.amount = amount;
        this.raiseAmount = raiseAmount;
    }

    /// <summary>
    /// The text overload leaves amount and raiseAmount at 0.
    /// </summary>
    public MessageData(IncommingMessage message, int userId, string text)
    {
        this.message = message;
        this.userId = userId;
        this.text = text;
    }
}

/// <summary>
/// Chat event payload; the two-argument constructor leaves name null, so handlers reading name must
/// allow for a message with no user name.
/// </summary>
public class ChatData : EventArgs
{
    public string text;
    public string name;
    public TextColor color;

    public ChatData(string msg, TextColor color)
    {
        this.text = msg;
        this.color = color;
    }

    public ChatData(string userName, string msg, TextColor color)
    {
        this.name = userName;
        this.text = msg;
        this.color = color;
    }
}

public class WinCards : EventArgs
{
    public string[] cards;

    public WinCards(string[] winCards)
    {
        // Keeps the caller's array itself, not a copy, so later changes to that array show through
        // cards, and a null argument leaves cards null.
        this.cards = winCards;
    }
}

public class CurrentUserData
{
    public decimal balance;
}


[Serializable]
public class CurrentRooms
{
    /// <summary>
    /// Starts as an empty list, so a new CurrentRooms can be iterated at once without a null check.
    /// </summary>
    public List<PocketRoom> rooms = new List<PocketRoom>();
}

/// <summary>
/// Room description whose autoFold, payment and stack are decimal, while RoomInfo, with mostly the
/// same names, has autoFold as int, payment as string and stack as object; values moved between the
/// two need converting.
/// </summary>
[Serializable]
public class PocketRoom
{
    public string roomId;
    public string roomName;
    public int creatorId;
    public string gameType;
    public string path;
    public decimal autoFold;
    public decimal smallBet;
    public decimal minBuyIn;
    public decimal maxBuyIn;
    /// <summary>
    /// maxPlaces, takenPlaces and freePlaces are stored separately; the class does not derive one
    /// from the others.
    /// </summary>
    public int maxPlaces;
    public int takenPlaces;
    public int freePlaces;
    public int joinedUsersCount;
    public bool password;
    public int specialPlaces;
    public decimal payment;
    public decimal stack;
    public string prizes;
    public bool vip;
}


/// <summary>
/// Uses auto-properties rather than fields, and holds userId as a string although User and
/// PockerUser hold it as an int.
/// </summary>
public class LoginSocket
{
    public string gameType { get; set; }
    public string userId { get; set; }
    public string authToken { get; set; }
    public string roomId { get; set; }
    public int serverId { get; set; }
}

/// <summary>
/// Common result shape of a success flag, a cause text and a numeric code; User inherits all three
/// next to its own fields.
/// </summary>
public class BaseResponce
{
    public bool success;
    public string cause;
    public int code;
}


[Serializable]
public class User : BaseResponce
{
    public int userId;
    public string authToken;
    public string serverLogin;
    public string serverPass;
    public int serverId;
}

[Serializable]
public class PockerUser
{
    public int userId;
    public string authToken;
}

[Serializable]
public class UseData
{
    public bool success;
    public Settings settings;
    /// <summary>
    /// ignored starts as an empty list, while blist, events and devices stay null until assigned,
    /// so only ignored can be iterated on a fresh object without a null check.
    /// </summary>
    public List<Ignored> ignored = new List<Ignored>();
    public List<int> blist;
    public Bonuses bonuses;
    public List<UserEvents> events;
    public Club club;
    public Vip vip;
    public string[] devices;
    public string country;
    public string supportId;
    public string email;

    [Serializable]
    public class Vip
    {

    }
}

[Serializable]
public class UserEvents
{
    public string id;
    public string gift_id;
    public string type;
    public decimal amount;
    /// <summary>
    /// Sender and Gift here are the top-level classes, not the nested ones declared inside
    /// InboxGift or Notification_Gift.
    /// </summary>
    public Sender sender;
    public Gift gift;
}

[Serializable]
public class Gift
{
    public string id;
    public string gid;
    public string name;
    public string pic;
}

public class UserBonuses
{
    public bool success;
    public Bonuses bonuses;
}

public class UserClub
{
    public bool success;
    public Club club;
}

[Serializable]
public class Settings
{
    public int volume;
    public int user_id;
    public int auto_muck;
    public int auto_rebuy;
    public int block_gifts;
    public int block_requests;
    public int hide_combo;
}

[Serializable]
public class Ignored
{
    public string id;
    public string name;
    public string photo;
}

[Serializable]
public class Bonuses
{
    public DaylyBonus daily_bonus;
    public TimeBonus time_bonus;
    public LuckBonus luck_bonus;
    public LikeBonus like_bonus;

    [Serializable]
    public class DaylyBonus
    {
        public bool ready;
        public Collected collected;
    }

    [Serializable]
    public class Collected
    {
        public bool first;
        public int index;
        public string loyalty;
        public string daily;
        public string basic;
        public string days;
        public string club;
        public string vip;
        public string buddy;
        public bool success;
        public XP xp;
        /// <summary>
        /// Starts at -1 rather than 0, so an object whose amount was never assigned reads -1, which
        /// callers can tell apart from a real amount of 0.
        /// </summary>
        public decimal amount = -1;

        [Serializable]
        public class XP
        {
            public string bonus;
            public string xp;
            public string level;
        }
    }

    [Serializable]
    public class TimeBonus
    {
        public bool ready;
        public int seconds;
        public decimal amount;
    }

    [Serializable]
    public class LuckBonus
    {
        public bool ready;
        public int seconds;
        public int limit;
        public int interval;
        /// <summary>
        /// Starts as an empty list of the member-less IDS type, so it can be counted or iterated
        /// without a null check.
        /// </summary>
        public List<IDS> ids = new List<IDS>();

        public class IDS
        {

        }
    }

    [Serializable]
    public class LikeBonus
    {
        public bool ready;
        public decimal amount;
    }
}

public class JoinResponse
{
    public bool result;
}

/// <summary>
/// Its nested Gift and Sender hide the top-level classes of the same names inside InboxGift, so
/// gift and sender here have the nested shapes: Gift with float w and h and no gid, Sender without
/// photo or online.
/// </summary>
public class InboxGift
{
    public string type;
    public Gift gift;
    public Sender sender;

    public class Gift
    {
        public string id;
        public string name;
        public float w;
        public float h;
        public string pic;
    }

    public class Sender
    {
        public string id;
        public string name;
    }
}

public class UserIdsData
{
    public List<string> userIds;

    /// <summary>
    /// Fills userIds with an empty list, so a new UserIdsData never starts with null.
    /// </summary>
    public UserIdsData()
    {
        userIds = new List<string>();
    }
}

/// <summary>
/// time and every LocationData field, userId and serverId included, are strings; data is not
/// initialized and stays null until assigned.
/// </summary>
public class UserLocation
{
    public string time;
    public List<LocationData> data;

    public class LocationData
    {
        public string updateTime;
        public string roomId;
        public string gameType;
        public string userId;
        public string serverId;
    }
}

public class ResponceDefaultData
{
    public int accepted;
    public bool success;
}

[Serializable]
public class UserInfo
{
    public string userName;
    public int id;
    public string authToken;
    public string photo;
    public int vip;
    public bool canChat;
    public decimal balance;
    public string role;
    public int xp;
    public int level;
}

/// <summary>
/// Snapshot of one game: round, the current player and time left, bank and bet amounts, community
/// cards and the seated players as RoomUser entries. ante is an int while smallBet and the bet
/// amounts are decimal.
/// </summary>
[Serializable]
public class GameInfo
{
    public string gameId;
    public string roomId;
    public string round;
    public int freePlaces;
    public int takenPlaces;
    public int currentPlayerId;
    public Actions actions;
    public int currentPlayerTimeLeft;
    public decimal bankAmount;
    public int ante;
    public decimal smallBet; 
    public string[] communityCards;
    public List<RoomUser> players;
    public int waitingListCount;
    public decimal lastBetAmount;
    public decimal lastRaiseAmount;
    public int eventIndex;
    public int waitingListPosition;
}

/// <summary>
/// One flag per move; nothing here stops several flags from being true at once, such as both call
/// and raise.
/// </summary>
[Serializable]
public class Actions
{
    public bool call;
    public bool check;
    public bool raise;
    public bool bet;
    public bool all_in;
    public bool fold;
}  


/// <summary>
/// payment is a string and stack, prizes and interval are typed object, so their content must be
/// checked or converted before numeric use; payment, for instance, needs parsing into a decimal.
/// </summary>
[Serializable]
public class RoomInfo
{
    public string roomId;
    public string roomName;
    public string roomType;
    public int creatorId;
    public string gameType;
    public string path;
    public int autoFold;
    public decimal smallBet;
    public decimal minBuyIn;
    public decimal maxBuyIn;
    public int maxPlaces;
    public int takenPlaces;
    public int freePlaces;
    public int joinedUsersCount;
    public bool password;
    public int specialPlaces;
    public string payment;
    public object stack;
    public object prizes;
    public object interval;
    public bool vip;
}

/// <summary>
/// Inside UserProfile the names Achievements, Achievement and Gifts resolve to the nested classes
/// below, not to the top-level Achievements class. This nested Achievement has level_id as int and
/// bonus as string; the top-level Achievements.Achievement has level_id as string and bonus as
/// decimal.
/// </summary>
[Serializable]
public class UserProfile
{
    public bool success;
    public CurrentUserInfo info;
    public object vip;
    /// <summary>
    /// stats holds a GameStats directly; the nested Stats class, which wraps a GameStats under
    /// MP_POKER, is a different shape.
    /// </summary>
    public GameStats stats;
    public List<Achievements> achievements;
    public List<Gifts> gifts;
    public bool buddy;
    public bool online;
    public object club;
    public string country;

    [Serializable]
    public class Stats
    {
        public GameStats MP_POKER;
    }

    [Serializable]
    public class GameStats
    {
        public Common common;
        public List<Combo> combo;
    }

    [Serializable]
    public class Common
    {
        public string user_id;
        public decimal games;
        public decimal wins;
        public decimal autowins;
        public decimal sitngo_games;
        public decimal sitngo_wins;
        public decimal allin_wins;
        public decimal max_gain;
    }

    [Serializable]
    public class Combo
    {
        public string user_id;
        public string code;
        public int count;
    }

    [Serializable]
    public class Achievements
    {
        public string user_id;
        public int achievement_id;
        public int collected;
        public int count;
        public string temp;
        public Achievement achievement;
    }

    [Serializable]
    public class Achievement
    {
        public int id;
        public int level_id;
        public string name;
        public string description;
        public string type;
        public string field;
        public decimal amount;
        public string reward;
        public string xp;
        public string bonus;
        public string vip_xp;
        public string vip_bonus;
        public string pic;
    }

    [Serializable]
    public class Gifts
    {
        public int gift_id;
        /// <summary>
        /// This is the Sender nested in Gifts, with name, photo and id but no online flag.
        /// </summary>
        public Sender sender;
        public int time;
        public string date;

        [Serializable]
        public class Sender
        {
            public string name;
            public string photo;
            public string id;
        }
    }
}

/// <summary>
/// success is a property while info is a field.
/// </summary>
public class GetUserInfoResponce
{
    public CurrentUserInfo info;
    public bool success { get; set; }
}


[Serializable]
public class CurrentUserInfo
{
    public int id;
    public string name;
    public string photo;
    public int age;
    public string gender;
    public int level;
    public int experience;
    public decimal balance;
    public decimal max_amount;
    public int createTime;
    public string facebookId;
    public string country;
    public int vip;
    public string buddies;
}

public class UpdateUsrInfoData
{
    public bool success;
    public CurrentUserInfo player;
}

/// <summary>
/// Its nested Achievement differs from UserProfile.Achievement in field types and adds cards, game,
/// section, repeat, done and collected.
/// </summary>
[Serializable]
public class Achievements
{
    public bool success;
    public List<Achievement> achievements;

    [Serializable]
    public class Achievement
    {
        public int id;
        public string level_id;
        public string name;
        public string description;
        public string type;
        public string field;
        public decimal amount;
        public string reward;
        public string xp;
        public decimal bonus;
        public string vip_xp;
        public string vip_bonus;
        public string pic;
        public string cards;
        public string game;
        public int section;
        public string repeat;
        public string done;
        public string collected;
    }
}

/// <summary>
/// Paged list: total, page and perPage describe the page, q holds a query string, and list uses the
/// top-level Club type.
/// </summary>
[Serializable]
public class Clubs
{
    public bool success;
    public int total;
    public int page;
    public int perPage;
    public string q;
    public Club[] list;
}

/// <summary>
/// Every value except id and serverId is a string, amount and odds included, so arithmetic on them
/// needs parsing first.
/// </summary>
public class Jackpot
{
    public int id;
    public int serverId;
    public string name;
    public string message;
    public string start;
    public string stop;
    public string amount;
    public string dx;
    public string dt;
    public string combination;
    public string odds;
    public string lastWinTime;
}

/// <summary>
/// All fields are strings, users and create_time included; UseData.club and Clubs.list use this
/// type, while ClubLeaderboard declares its own Club.
/// </summary>
[Serializable]
public class Club
{
    public string id;
    public string user_id;
    public string name;
    public string users;
    public string is_abstract;
    public string create_time;
    public string pic;
}

[Serializable]
public class ClubInfo
{
    public bool success;
    public ClubInfoData info;

    [Serializable]
    public class ClubInfoData
    {
        public string id;
        public string user_id;
        public string name;
        public string users;
        public string is_abstract;
        public string create_time;
        public string pic;
        public string bonus;
        public string rank;
        public string respect;
        public string multiplier;
    }
}


/// <summary>
/// leader has its own Leader type, the People shape without rank_chips and rank_xp.
/// </summary>
[Serializable]
public class ClubPeople
{
    public bool success;
    public People[] people;
    public int total;
    public int page;
    public int perPage;
    public Leader leader;

    [Serializable]
    public class People
    {
        public string id;
        public string name;
        public string photo;
        public string rank_chips;
        public string rank_xp;
        public string level;
        public string experience;
        public decimal balance;
    }

    [Serializable]
    public class Leader
    {
        public string id;
        public string name;
        public string photo;
        public string level;
        public string experience;
        public decimal balance;
    }
}

/// <summary>
/// Friend rows keep balance as decimal but level, experience and rank as strings; the
/// CountryLeaderboard, WorldLeaderboard and ClubLeaderboard rows follow the same split.
/// </summary>
[Serializable]
public class FriendsLeaderboard
{
    public bool success;
    public Friend[] top_chips_friends;

    [Serializable]
    public class Friend
    {
        public int id;
        public string facebook;
        public string name;
        public string login;
        public string photo;
        public string country;
        public string level;
        public decimal balance;
        public string experience;
        public string rank;
    }
}

[Serializable]
public class CountryLeaderboard
{
    public bool success;
    public Country[] top_chips_country;

    [Serializable]
    public class Country
    {
        public int id;
        public string name;
        public string login;
        public string photo;
        public string country;
        public string level;
        public decimal balance;
        public string experience;
        public string rank;
        public string before;
    }
}


[Serializable]
public class WorldLeaderboard
{
    public bool success;
    public World[] top_chips_world;

    [Serializable]
    public class World
    {
        public int id;
        public string name;
        public string login;
        public string photo;
        public string country;
        public string level;
        public decimal balance;
        public string experience;
        public string rank;
        public string before;
    }
}

public class InvitedList
{
    public bool success;
    public Friend[] friends;

    public class Friend
    {
        public string id;
        public string name;
        public string photo;
    }
}

/// <summary>
/// The nested Club hides the top-level Club inside this class, so top_chips_club holds leaderboard
/// rows with int id and decimal balance, not club records.
/// </summary>
[Serializable]
public class ClubLeaderboard
{
    public bool success;
    public Club[] top_chips_club;

    [Serializable]
    public class Club
    {
        public int id;
        public string facebook;
        public string name;
        public string login;
        public string photo;
        public string country;
        public string level;
        public decimal balance;
        public string experience;
        public string rank;
        public string before;
    }
}

/// <summary>
/// bTotal, bPage and bPerPage describe paging of the buddies array; in each Buddy, accepted and
/// request are strings while online is a bool.
/// </summary>
[Serializable]
public class Buddies
{
    public bool success;
    public Buddy[] buddies;
    public int bTotal;
    public int bPage;
    public int bPerPage;

    [Serializable]
    public class Buddy
    {
        public string id;
        public string accepted;
        public string request;
        public bool online;
        public string login;
        public string name;
        public string photo;
        public string serverId;
        public string gameType;
        public string gameInfo;
        public decimal balance;
    }
}



/// <summary>
/// Its nested Gift keeps w and h as strings, unlike InboxGift.Gift, where they are float.
/// </summary>
[Serializable]
public class GiftsHolder
{
    public bool success;
    public Gift[] gifts;

    [Serializable]
    public class Gift
    {
        public string id;
        public string name;
        public decimal price;
        public decimal price_usd;
        public string pic;
        public string swf;
        public string category;
        public string w;
        public string h;
        public string pos;
        public string vip;
    }
}

[Serializable]
public class ChipsLimit
{
    public bool success;
    public decimal amount;
    public string limit; 
    public string send; 
    public string done;
}

[Serializable]
public class SitNGoWinner
{
    public string amount;
    public string balance;
    public string playerId;
    public string name;
    public string gameId;
    public string roomId;
    public string experience;
    public int place;
    public string photo;
    /// <summary>
    /// Declaring this constructor removes the implicit parameterless one, so every instance is
    /// built with all nine values; all are strings except place.
    /// </summary>
    public SitNGoWinner(string Amount, string Balance, string PlayerId, string Name, string GameId, string RoomId, string Experience, int Place, string Photo)
    {
        amount = Amount;
        balance = Balance;
        playerId = PlayerId;
        name = Name;
        gameId = GameId;
        roomId = RoomId;
        experience = Experience;
        place = Place;
        photo = Photo;
    }
}

[Serializable]
public class Notification_Chips
{
    public string id;
    public decimal amount;
    public string why;
    public Sender sender;
    public decimal balance;
}

[Serializable]
public class Sender
{
    public string id;
    public string name;
    public string photo;
    public bool online;
}

/// <summary>
/// receiver and sender both use the top-level Sender, while the nested Gift, with an int id, hides
/// the top-level Gift whose id is a string.
/// </summary>
[Serializable]
public class Notification_Gift
{
    public Gift gift;
    public Sender receiver;
    public Sender sender;

    [Serializable]
    public class Gift
    {
        public int id;
        public string gid;
        public string name;
        public string pic;
    }
}

[Serializable]
public class Notification_GetVip
{
    public string id;
    public string vip;
    public string vipLeft;
    public Buyer buyer;

    [Serializable]
    public class Buyer
    {
        public string id;
        public string name;
        public string photo;
    }
}

[Serializable]
public class Notification_BuddyRequest
{
    public Sender sender;
}

[Serializable]
public class Notification_BuddyRequest_Response
{
    public Sender receiver;
}

[Serializable]
public class Message
{
    public string type;
    public string aaid;
    public string serverId;
    public string gameType;
    public string roomId;
    public string roomName;
    
    /// <summary>
    /// Only type and aaid are set here; serverId, gameType, roomId and roomName stay null until
    /// assigned, and with no parameterless constructor every Message needs these two values.
    /// </summary>
    public Message(string type, string aaid)
    {
        this.type = type;
        this.aaid = aaid;
    }
}

[Serializable]
public class PvpData
{
    public string message;
    public string[] receivers;
}

/// <summary>
/// Its nested Message hides the top-level Message, so message here can be created without
/// arguments, unlike the top-level one; PvpData carries its message as a plain string instead.
/// </summary>
[Serializable]
public class PvpRoomReady
{
    public string[] receivers;
    public Message message;

    [Serializable]
    public class Message
    {
        public string type;
        public string gameType;
        public string serverId;
        public string aaid;
        public string roomName;
        public string roomId;
    }
}

[Serializable]
public class SingleResponce
{
    public bool success;
}

[Serializable]
public class ClubImages
{
    public bool success;
    public string[] pics;
}

/// <summary>
/// Stack and bet amounts are each wrapped in a one-field class, so reading a seat's chips goes
/// through stack.value or betChips.value, and either wrapper may be null if not assigned.
/// </summary>
[Serializable]
public class RoomUser
{
    public int id;
    public string userName;
    public int placeId;
    public string lastActiveTime;
    public string[] pocketCards;
    public UserStack stack;
    public List<string> inbox;
    public string photo;
    public string role;
    public BetChips betChips;
    public bool canChat;
    public int vip;
    public State state;
    public CardCombination cardsCombination;
    public int waitingListPosition;
    public int sitoutCount;

    [Serializable]
    public class UserStack
    {
        public decimal value;
    }

    [Serializable]
    public class BetChips
    {
        public decimal value;
    }

    /// <summary>
    /// commands, position and status are strings; the class does not restrict them to fixed values.
    /// </summary>
    [Serializable]
    public class State
    {
        public List<string> commands;
        public string position;
        public string status;
    }

    [Serializable]
    public class CardCombination
    {
        public string shortDescription;
        public string description;
    }
}  
 
/// <summary>
/// Private setters mean only code inside GetXP, here the constructor, can change level and xp after
/// creation.
/// </summary>
[Serializable]
public class GetXP
{
    public int level { get; private set; }
    public int xp { get; private set; }
    public GetXP(int level, int xp)
    {
        this.level = level;
        this.xp = xp;
    }
}

[Serializable]
public class Collect_TimeBonus
{
    public decimal amount;
    public Bonus bonus;
    public bool success;
    [Serializable]
    public class Bonus
    {
        public bool ready;
        public int seconds;
    }
}

public class SendChipsResponceObject
{
    public bool success;
    public decimal amount;
    public string id;
    public string friend;
}

public class BragResponceObject
{
    public bool success;
    public BraUserData my_data;
    public BraUserData friend_data;

    public class BraUserData
    {
        public string id;
        public string facebookId;
        public string name;
        public string photo;
        public int rank;
        public int level;
        public int experience;
    }
}

[Serializable]
public class SitOutEvent
{
    public string status;
    public int playerId;
    public string roomId;
}

[Serializable]
public class PaymentVerificationResponce
{
    public bool success;
    public string type;
}

/// <summary>
/// Every Store and Vip field is a string, amounts and prices included, so totals or comparisons
/// need parsing first.
/// </summary>
[Serializable]
public class InappSettings
{
    public bool success;
    public List<Store> store;
    public Basic basic;
    public List<Vip> vip;
    public string status;

    [Serializable]
    public class Store
    {
        public string id;
        public string amount;
        public string xp;
        public string price;
        public string price_disc;
        public string price_ios;
        public string name;
        public string active;
        public string pic;
        public string icon;
        public string vip;
        public string vip_store_id;
        public string code;
        public string model_id;
    }

    [Serializable]
    public class Vip
    {
        public string id;
        public string amount;
        public string xp;
        public string price;
        public string price_disc;
        public string price_ios;
        public string name;
        public string active;
        public string model_id;
        public string pic;
        public string icon;
        public string vip;
        public string days;
        public string vip_store_id;
        public string code;
        public string description;
    }

    [Serializable]
    public class Basic
    {
        public string giftsLimit;
    }
}

/// <summary>
/// reciever is the top-level Sender; amount is decimal while id and friend are strings.
/// </summary>
public class SendChipsResponce
{
    public bool success;
    public Sender reciever;
    public decimal amount;
    public string friend;
    public string id;
}

/// <summary>
/// All four fields are strings, time included.
/// </summary>
public class LogData
{
    public string time;
    public string key;
    public string step;
    public string status;
}
