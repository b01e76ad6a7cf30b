/*
 * Fills the profile screen from the shared PlayerHolder.userProfile: photo, name, flag, balance,
 * level and experience, game and sit-and-go stats, best win, achievements and the VIP badge. Start
 * runs InitProfileData and then points the gift, invite, buddy-delete and PvP buttons at the
 * displayed profile's id or photo. While the page is enabled, it follows balance and VIP events
 * for the displayed user and refreshes the money text and badge. UpdateName checks an edited name,
 * sends it to the server, and then writes it into the start screen, the news feed, the local
 * player's seat and the cached player data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class Profile_Page : MonoBehaviour {

    /// <summary>
    /// Parent of the action buttons; SetupButtonData searches it, including inactive children, for
    /// each button component.
    /// </summary>
    public Transform buttonBlock;

    public Transform buyVipUsersButton;
    public Transform buyVipSelfButton;

    [SerializeField] private Text uid;
    [SerializeField] private Text money;
    [SerializeField] private Text level;
    [SerializeField] private Text expa;
    [SerializeField] private Slider expirienceSlider;
    [SerializeField] private Text gaine;
    [SerializeField] private Text chips;
    [SerializeField] private Text statText1;
    [SerializeField] private Text winsAmount;
    [SerializeField] private Text achievements;
    [SerializeField] private GameObject vip;
    [SerializeField] private Sprite[] vipIcons;

    [SerializeField] private Text memberSitngo;
    [SerializeField] private Text winnerSitngo;
    [SerializeField] private GameObject photo;
    public GameObject openBuyChips;

    [SerializeField] private OpenChipsShop openGiftShopButton;
    [SerializeField] private LoginWithFacebook loginWithFacebookButton;
    [SerializeField] private InputField userName;
    /// <summary>
    /// First word of the profile name; it is put back into the field when editing starts and
    /// replaced after a successful rename.
    /// </summary>
    [SerializeField] private string profileName;
    [SerializeField] private Image flag;
    /// <summary>
    /// Flag sprites matched by name, ignoring case, against the part of info.country before its
    /// first '|'.
    /// </summary>
    public List<Sprite> flags = new List<Sprite>();
    private enum Button
    {
        SendGift,
        SendChips,
        Invite,
        Pvp
    }

    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened page.
    /// </summary>
    public static Profile_Page Instance;

    private void Awake()
    {
        Instance = this;
    }

    void Start() {
        // Profile data is filled before the buttons are configured. Both read the profile only on
        // the first active frame, so later changes appear only for balance and VIP, which have
        // event handlers.
        InitProfileData();
        InitButtonData(Button.SendGift, Button.Invite, Button.Pvp);
    }

    void OnEnable()
    {
        Provider.Instance.EventManager.OnUserBallanseUpdate += UserBallaceUpdate;
        Provider.Instance.EventManager.OnUserVipUpdate += OnUserVipUpdate;
    }

    void OnDisable()
    {
        Provider.Instance.EventManager.OnUserBallanseUpdate -= UserBallaceUpdate;
        Provider.Instance.EventManager.OnUserVipUpdate -= OnUserVipUpdate;
    }

    void UserBallaceUpdate(string useId, decimal amount)
    {
        if (Singleton<PlayerHolder>.Instance.userProfile.info.id.ToString() == useId)
        {
            // The text is written at the end of the frame, after every handler of this event has
            // run. A balance that ProfileController's handler added is therefore already included,
            // whichever handler ran first.
            StartCoroutine("UpdateBallance");
        }
    }

    private IEnumerator UpdateBallance()
    {
        yield return new WaitForEndOfFrame();
        // A zero balance shows as "0"; any other value goes through ConvertMoney in short-cut
        // mode.
        money.text = Singleton<PlayerHolder>.Instance.userProfile.info.balance == 0
            ? "0"
            : Provider.Instance.Helper.ConvertMoney(Singleton<PlayerHolder>.Instance.userProfile.info.balance.ToString(),MoneyDisplayMode.MODE_SHORT_CUT);
    }

    /// <summary>
    /// Reads the status from the event itself, as ProfileController may update info.vip before or
    /// after this handler runs.
    /// </summary>
    void OnUserVipUpdate(string userId, string vipStatus)
    {
        if (vip != null && Singleton<PlayerHolder>.Instance.userProfile.info.id.ToString() == userId)
        {
            // Status 0 hides the badge. vipIcons is indexed from zero while statuses start at 1,
            // so status 2 picks vipIcons[1].
            int status = int.Parse(vipStatus);
            vip.SetActive(status != 0);
            if (status != 0)
            {
                vip.GetComponent<Image>().sprite = vipIcons[status - 1];
            }
        }
    }


    private void InitProfileData()
    {
        // The photo loads in a coroutine, so it can appear after the rest of the page.
        if (photo != null)
        {
            StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(Singleton<PlayerHolder>.Instance.userProfile.info.photo, photo));
        }
        // Only the first word of the name is shown, and it is upper-cased when the displayed
        // profile belongs to the local user.
        if (userName != null&& Singleton<PlayerHolder>.Instance.userProfile.info.name.Split(' ').Length > 0)
        {
            profileName = Singleton<PlayerHolder>.Instance.userProfile.info.name.Split(' ')[0];
            if (Singleton<PlayerHolder>.Instance.userProfile.info.id != Singleton<PlayerHolder>.Instance.userInfo.id)
            {
                userName.text = Singleton<PlayerHolder>.Instance.userProfile.info.name.Split(' ')[0];
            }
            else
            {
                userName.text = Singleton<PlayerHolder>.Instance.userProfile.info.name.Split(' ')[0].ToUpper();
            }
        }

        if (uid != null)
        {
            uid.text = Singleton<PlayerHolder>.Instance.userProfile.info.facebookId;
        }

        if (flag != null)
        {
            // For a value like "AB|rest", the sprite named "ab" in any case is chosen. If nothing
            // matches, Find returns null and the image loses its sprite. Without a '|', the flag
            // is hidden.
            if (Singleton<PlayerHolder>.Instance.userProfile.info.country.Contains("|"))
            {

                string country = Singleton<PlayerHolder>.Instance.userProfile.info.country.Substring(0,Singleton<PlayerHolder>.Instance.userProfile.info.country.IndexOf("|"));
                if (!string.IsNullOrEmpty(country))
                {
                    flag.sprite = flags.Find(pred => pred.name.ToUpper() == country.ToUpper());
                }
            }
            else
            {
                flag.gameObject.SetActive(false);
            }
            
        }
        if (money != null)
        {
            money.text = Singleton<PlayerHolder>.Instance.userProfile.info.balance == 0
                ? "0"
                : Provider.Instance.Helper.ConvertMoney(Singleton<PlayerHolder>.Instance.userProfile.info.balance.ToString(),MoneyDisplayMode.MODE_SHORT_CUT);
        }
        if (level != null)
        {
            // Profile levels start at 1 but the configuration list starts at 0, so level 3 shows
            // the name of levels[2].
            level.text = Singleton<PlayerHolder>.Instance.userProfile.info.level.ToString() + "  " +
                         Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels[Singleton<PlayerHolder>.Instance.userProfile.info.level - 1].name;
        }
        if (expa != null)
        {

            // Below the top level, the bar shows progress toward levels[level], the entry after
            // the current one. At level 3 with 150 XP and levels[3].xp of 600, the text reads
            // "150/600 XP" and the slider is 0.25.
            if (Singleton<PlayerHolder>.Instance.userProfile.info.level !=
                Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels.Count)
            { 
                int experience = Singleton<PlayerHolder>.Instance.userProfile.info.experience;
                int nextLevelXp = Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels[Singleton<PlayerHolder>.Instance.userProfile.info.level].xp;
                if (expa != null)
                {
                    expa.text = experience.ToString() + "/" + nextLevelXp.ToString() + " XP";
                }
                if (expirienceSlider != null)
                {
                    expirienceSlider.value = (float)experience / (float)nextLevelXp;
                }
            }
            else
            {
                // At the top level there is no next entry, so the slider is full and only the raw
                // experience is shown.
                if (expirienceSlider != null)
                {
                    expirienceSlider.value = 1;
                }
                if (expa != null)
                {
                    expa.text = Singleton<PlayerHolder>.Instance.userProfile.info.experience.ToString();
                }
            }

        }

        // On someone else's profile, the gift button is shown and buying chips, Facebook login and
        // name editing are off. On the local user's profile, login and editing depend on the
        // stored LoginType being 2.
        if (Singleton<PlayerHolder>.Instance.userProfile.info.id != Singleton<PlayerHolder>.Instance.userInfo.id)
        {
            openGiftShopButton.transform.gameObject.SetActive(true);
            openBuyChips.SetActive(false);
            loginWithFacebookButton.gameObject.SetActive(false);
            userName.interactable = false;
        }
        else
        {
            openGiftShopButton.transform.gameObject.SetActive(false);
            openBuyChips.SetActive(true);
            loginWithFacebookButton.gameObject.SetActive(PlayerPrefs.GetInt("LoginType") == 2);
            userName.interactable = PlayerPrefs.GetInt("LoginType") == 2;
        }

          
        // Each stats field falls back to a zero text when stats.common is null.
        if (memberSitngo != null)
        {
            if (Singleton<PlayerHolder>.Instance.userProfile.stats.common != null)
            {
                memberSitngo.text = Singleton<PlayerHolder>.Instance.userProfile.stats.common.sitngo_games.ToString();
            }
            else
            {
                memberSitngo.text = "0";
            }
        }

        if (winnerSitngo != null)
        {
            if (Singleton<PlayerHolder>.Instance.userProfile.stats.common != null)
            {
                winnerSitngo.text = Singleton<PlayerHolder>.Instance.userProfile.stats.common.sitngo_wins.ToString();
            }
            else
            {
                winnerSitngo.text = "0";
            }
        }
        
        if (vip != null)
        {
            if (Singleton<PlayerHolder>.Instance.userProfile.info.vip != 0)
            {
                vip.SetActive(true);
            }
            else
            {
                vip.SetActive(false);
            }
        }

        if (statText1 != null)
        {
            if (Singleton<PlayerHolder>.Instance.userProfile.stats.common != null)
            {
                statText1.text = Singleton<PlayerHolder>.Instance.userProfile.stats.common.games.ToString() +" Games";
            }
            else
            {
                statText1.text = "0 Games";
            }
        }
       
        if (winsAmount != null)
        {
            if (Singleton<PlayerHolder>.Instance.userProfile.stats.common != null)
            {
                winsAmount.text = Singleton<PlayerHolder>.Instance.userProfile.stats.common.wins.ToString();
            }
            else
            {
                winsAmount.text = "0 Wins";
            }
        }
       
        if (chips != null)
        {
            // A zero max_amount shows "0"; any other value is negated and formatted by
            // ConvertMoney.
            chips.text = Singleton<PlayerHolder>.Instance.userProfile.info.max_amount == 0
                ? "0"
                : Provider.Instance.Helper.ConvertMoney(-Singleton<PlayerHolder>.Instance.userProfile.info.max_amount,9,true);

        }
       
        if (gaine != null)
        {
            if (Singleton<PlayerHolder>.Instance.userProfile.stats.common != null)
            {
                // Same formatting for max_gain, but the fallback depends on the result: a
                // one-character result is replaced by "0".
                gaine.text = Provider.Instance.Helper.ConvertMoney(-Singleton<PlayerHolder>.Instance.userProfile.stats.common.max_gain,9,true).Length != 1 ? Provider.Instance.Helper.ConvertMoney(-Singleton<PlayerHolder>.Instance.userProfile.stats.common.max_gain,9,true) : "0";
            }
            else
            {
                gaine.text = "0";
            }
        }
        
        if (achievements != null)
        {
            // Earned achievements over the total in the shared directory, e.g. "4/20".
            achievements.text = Singleton<PlayerHolder>.Instance.userProfile.achievements.Count.ToString() + "/" + Singleton<DirectoryHolder>.Instance.achievements.achievements.Count.ToString();
        }
        if (vip != null)
        {
            if (Singleton<PlayerHolder>.Instance.userProfile.info.vip != 0)
            {
                vip.SetActive(true);
                // Same mapping as OnUserVipUpdate: vip 1 uses vipIcons[0].
                vip.GetComponent<Image>().sprite = vipIcons[Singleton<PlayerHolder>.Instance.userProfile.info.vip - 1];
            }
            else
            {
                vip.SetActive(false);
            }
        }
        // Turns the request loader off once every field is filled.
        Singleton<PopupViewManager>.Instance.OpenRequestLoader(false);
    }

    public void OnStartEditName()
    {
        // Editing starts from the stored first word, not from the upper-cased display text.
        userName.ActivateInputField();
        userName.text = profileName;
    }

    public void UpdateName(string name)
    {
        // An empty name, or one containing a space, is rejected. The field reverts to the
        // upper-cased first word of the local user's name, a message popup says why, and nothing
        // is sent to the server.
        if (name == string.Empty)
        {
            userName.text = Singleton<PlayerHolder>.Instance.userInfo.userName.ToUpper().Split(' ')[0];
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, "Incorrect name!");
            return;
        }

        if (name.Contains(" "))
        {
            userName.text = Singleton<PlayerHolder>.Instance.userInfo.userName.ToUpper().Split(' ')[0];
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, "Incorrect name! Remove space!");
            return;
        }
        // After the checks pass, the new name goes to the server, and then each open view that
        // shows it is updated.
        Provider.Instance.ConnectionManager.UpdateProfile(name);
        if (StartScreenUserData.Instance != null)
        {
            StartScreenUserData.Instance.userName.text = name.ToUpper();
        }

        if (ViewNews.Instance != null)
        {
            // News is requested again while a news view exists, and ViewNews handles the reply.
            Provider.Instance.ConnectionManager.GetNews(ViewNews.Instance.GetNewsResponce);
        }

        if (RoomGameManager.Instance != null)
        {
            foreach (var placeGame in RoomGameManager.Instance.placesGame)
            {
                // Only active seats are checked, and only the seat whose view belongs to the local
                // user gets the new name.
                if (placeGame.rootObject.activeSelf)
                {
                    UserViewController userViewController = placeGame.rootObject.GetComponent<UserViewController>();
                    if (userViewController != null)
                    {
                        if (userViewController.userId == Singleton<PlayerHolder>.Instance.userInfo.id)
                        {
                            userViewController.myName.text = name;
                        }
                    }
                }
            }
        }

        profileName = name;
        if (Singleton<PlayerHolder>.Instance.userProfile.info.id != Singleton<PlayerHolder>.Instance.userInfo.id)
        {
            userName.text = name.Split(' ')[0].ToUpper();
        }
        else
        {
            userName.text = name.Split(' ')[0].ToUpper();
        }

        // The cached user info and, if the local user is in the current game's player list, that
        // player entry keep the name as typed, without upper-casing.
        Singleton<PlayerHolder>.Instance.userInfo.userName = name.Split(' ')[0];
        if (Singleton<PlayerHolder>.Instance.gameInfo.players.FindAll(pred => pred.id == Singleton<PlayerHolder>.Instance.userInfo.id).Count > 0)
        {
            Singleton<PlayerHolder>.Instance.gameInfo.players.Find(pred => pred.id == Singleton<PlayerHolder>.Instance.userInfo.id).userName = name.Split(' ')[0];
        }
    }

    private void InitButtonData(params Button[] button)
    {
        // Configures each listed button in order; an empty list does nothing.
        for (int i = 0; i < button.Length; i++)
        {
            SetupButtonData(button[i]);
        }
    }

    /// <summary>
    /// SendGift, Invite and Pvp have setup; SendChips does nothing.
    /// </summary>
    private void SetupButtonData(Button button)
    {
        switch (button)
        {
            case Button.SendGift:
            {
                // The chips and gift shops target the displayed profile, not the local player.
                openGiftShopButton.playerId = Singleton<PlayerHolder>.Instance.userProfile.info.id.ToString();
                openGiftShopButton.playerName = Singleton<PlayerHolder>.Instance.userProfile.info.name;
                // The OpenGiftShopButton is found among buttonBlock's children even if inactive;
                // if there is none, this assignment throws NullReferenceException.
                buttonBlock.GetComponentInChildren<OpenGiftShopButton>(true).playerId = Singleton<PlayerHolder>.Instance.userProfile.info.id.ToString();
            }
                break;
            case Button.Invite:
                // Both the invite and the delete-buddy button get the displayed profile's id.
                buttonBlock.GetComponentInChildren<InviteBuddyButton>(true).playerId = Singleton<PlayerHolder>.Instance.userProfile.info.id.ToString();
                buttonBlock.GetComponentInChildren<DeleteBuddy>(true).playerId = Singleton<PlayerHolder>.Instance.userProfile.info.id.ToString();
                break;
            case Button.Pvp:
                // PvpRequestButton passes this photo to the waiting popup or to the decline view.
                buttonBlock.GetComponentInChildren<PvpRequestButton>(true).receiverPhoto = Singleton<PlayerHolder>.Instance.userProfile.info.photo;
                break;
        }
    }
       
}
