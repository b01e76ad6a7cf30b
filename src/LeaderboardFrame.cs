/*
 * One row of a leaderboard or buddy list: it holds a player's photo, name, level and balance plus
 * that row's brag and send-gift controls. While enabled it listens for balance events and rewrites
 * the balance text when they concern this row's user. ChangeState records the row's state and
 * passes the row's player details to the send-gift button; the brag and send-gift controls can be
 * greyed out or restored together or separately. Sending chips first asks the server for the chip
 * limit and opens the send-chips popup only if the JSON reply allows it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardFrame : MonoBehaviour {
    #region Public Fields

    public GameObject photo;
    public Sprite defaultAvatar;
    public Image avatar;
    public string playerPhoto;
    public Text my_name;
    public Text level;
    public Text balance;
    public string user_id;

    [HideInInspector]
    public bool online;

    [HideInInspector]
    public string gameInfo;

    public GameObject topBlock;
    #endregion

    #region
    public GameObject bragButton;
    public UnityEngine.UI.Button bragImage;
    public OpenSendChipsButton sendGiftButton;
    public UnityEngine.UI.Button sendGiftImage;
    public Material grayscale;
    #endregion
    #region Privat Fields

    private State curState; // Фрейм с текущим состоянием
    private bool frameIsActive = true;
    #endregion

    private enum Button {
        SendChips,
        Brag,
        Join,
        Invite,
        Gift,
        JoinNoActive,
        InviteNoActive
    }

    #region Unity methods
    /// <summary>
    /// Subscribed here and removed in OnDisable, so a disabled row ignores balance changes.
    /// </summary>
    void OnEnable() {
        Provider.Instance.EventManager.OnUpdateBallance += UpdateBallance;
        Provider.Instance.EventManager.OnUserBallanseUpdate += UserBallaceUpdate;
    }

    void OnDisable() {
        Provider.Instance.EventManager.OnUpdateBallance -= UpdateBallance;
        Provider.Instance.EventManager.OnUserBallanseUpdate -= UserBallaceUpdate;
    }
    #endregion

    public void EnableBragButton(bool enable) {
        bragButton.SetActive(enable);
    }

    /// <summary>
    /// When the stored LoginType preference is 1 the brag goes to this row's user through the
    /// connection manager; otherwise the open popup is closed and the connect-to-Facebook popup
    /// opens instead.
    /// </summary>
    public void SendBragClick() {
        if (PlayerPrefs.GetInt("LoginType") == 1) {
            Provider.Instance.ConnectionManager.BragToFriend(user_id);
        }
        else {
            Singleton<PopupViewManager>.Instance.ClosePopup();
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ConnectToFacebookPopup);
        }
    }

    public enum State {
        Buddy,
        Buddy_Online,
        FriendActive,
        FriendInvite,
        CountryTop,
        WorldTop,
        ClubTop
    }

    #region

    /// <summary>
    /// true makes both controls interactable, clears their Image materials and sets alpha 1 on the
    /// brag label and on each Image and Text under the send-gift control; false makes them
    /// non-interactable and sets those alphas to 0.3, leaving materials as they are.
    /// </summary>
    public void DeactivateBragSendGift(bool enable) {
        if (enable) {
            bragImage.interactable = true;
            bragImage.GetComponent<Image>().material = null;

            // Color is a struct, so the changed copy must be assigned back for the alpha to take
            // effect.
            Color color = bragImage.transform.GetChild(0).GetComponent<Text>().color;
            color.a = 1f;
            bragImage.transform.GetChild(0).GetComponent<Text>().color = color;

            sendGiftImage.interactable = true;
            sendGiftImage.GetComponent<Image>().material = null;

            Image[] images = sendGiftImage.GetComponentsInChildren<Image>();
            for (int i = 0; i < images.Length; i++) {
                images[i].material = null;

                Color color1 = images[i].color;
                color1.a = 1f;
                images[i].color = color1;
            }

            Text[] texts = sendGiftImage.GetComponentsInChildren<Text>();
            for (int i = 0; i < texts.Length; i++) {
                Color color1 = texts[i].color;
                color1.a = 1f;
                texts[i].color = color1;
            }
        }
        else {
            bragImage.interactable = false;

            Color color = bragImage.transform.GetChild(0).GetComponent<Text>().color;
            color.a = 0.3f;
            bragImage.transform.GetChild(0).GetComponent<Text>().color = color;

            sendGiftImage.interactable = false;

            Image[] images = sendGiftImage.GetComponentsInChildren<Image>();
            for (int i = 0; i < images.Length; i++) {
                Color color1 = images[i].color;
                color1.a = 0.3f;
                images[i].color = color1;
            }

            Text[] texts = sendGiftImage.GetComponentsInChildren<Text>();
            for (int i = 0; i < texts.Length; i++) {
                Color color1 = texts[i].color;
                color1.a = 0.3f;
                texts[i].color = color1;
            }
        }

        // Runs after either branch: the send-gift button's own Image becomes white at 0.01 alpha.
        sendGiftButton.GetComponent<Image>().color = new Color(1,1,1,0.01f);
    }

    /// <summary>
    /// Brag-only form of DeactivateBragSendGift: toggles interactable and the label alpha between 1
    /// and 0.3 without touching materials.
    /// </summary>
    public void DeactivetaBrag(bool enable) {
        if (enable) {
            bragImage.interactable = true;
            Color color = bragImage.transform.GetChild(0).GetComponent<Text>().color;
            color.a = 1f;
            bragImage.transform.GetChild(0).GetComponent<Text>().color = color;
        }
        else {
            bragImage.interactable = false;
            Color color = bragImage.transform.GetChild(0).GetComponent<Text>().color;
            color.a = 0.3f;
            bragImage.transform.GetChild(0).GetComponent<Text>().color = color;
        }
    }


    #endregion

    /// <summary>
    /// The reply arrives later as a string in OpenPopUp.
    /// </summary>
    private void SendChipsClick() {
        Provider.Instance.ConnectionManager.GetChipsLimit(OpenPopUp, user_id);
    }

    private void RemoveBuddyClick() {
        Provider.Instance.ConnectionManager.SendBuddyDelete(user_id);
    }

    /// <summary>
    /// A null result or success false opens nothing. Amount 0 shows the recipient-max error, and an
    /// amount above the local balance shows the less-balance error. Otherwise the remaining limit
    /// is limit minus send, e.g. "1000" and "250" give 750, and the popup gets id, name, amount,
    /// limit and that remainder. int.Parse throws if either string is not a whole number.
    /// </summary>
    private void OpenPopUp(string response) {
        ChipsLimit chipsInfo = JsonConvert.DeserializeObject<ChipsLimit>(response);
        if (chipsInfo != null) {
            if (chipsInfo.success == true) {
                if (chipsInfo.amount == 0) {
                    Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null,
                        new string[] {
                        ErrorMsg.GetError(Error.SEND_CHIPS_RECIPIENT_MAX)});
                    return;
                }
                if (chipsInfo.amount > Singleton<PlayerHolder>.Instance.userInfo.balance) {
                    Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null,
                        new string[] {
                        ErrorMsg.GetError(Error.SEND_CHIPS_LESS_BALANCE)});
                    return;
                }
                int chipsLimit = int.Parse(chipsInfo.limit) - int.Parse(chipsInfo.send);
                Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.SendChips, WindowState.Null,
                    new string[] { user_id, my_name.text, chipsInfo.amount.ToString(), chipsInfo.limit, chipsLimit.ToString() });
            }
        }
    }

    /// <summary>
    /// Only the row whose user_id equals the local player's id, compared as strings, takes the new
    /// balance, shown in short-cut form.
    /// </summary>
    private void UpdateBallance(decimal _ballance) {
        if (user_id == Singleton<PlayerHolder>.Instance.userInfo.id.ToString()) {
            balance.text = Provider.Instance.Helper.ConvertMoney(_ballance.ToString(), MoneyDisplayMode.MODE_SHORT_CUT, 1);
        }
    }

    /// <summary>
    /// Rows match on the id string; the base is whatever the text shows, so each event adds on top
    /// of the previous one.
    /// </summary>
    private void UserBallaceUpdate(string useId, decimal amount) {
        if (user_id == useId) {
            // Adds the amount to the number read back from the displayed text.
            balance.text = Provider.Instance.Helper.ConvertMoney((Provider.Instance.Helper.ParseMoney(balance.text) + amount).ToString(), MoneyDisplayMode.MODE_SHORT_CUT, 1);
        }
    }
    #region ChangeState

    /// <summary>
    /// ExitState gets the previous state; before the first call curState is Buddy, the enum's
    /// default.
    /// </summary>
    public void ChangeState(State state) {
        ExitState(curState);

        // Refreshed on each state change so the gift button targets the row's current user.
        sendGiftButton.playerId = user_id;
        sendGiftButton.playerName = my_name.text;
        sendGiftButton.playerPhoto = playerPhoto;

        List<Button> menu = new List<Button>(1);

        // SendChips is listed only for a numeric user_id that differs from the local player's id;
        // a non-numeric id gives no SendChips entry.
        int id = 0;
        if (int.TryParse(user_id, out id)) {
            if (id != Singleton<PlayerHolder>.Instance.userInfo.id) {
                menu.Add(Button.SendChips);
            }
        }

        switch (state) {
            case State.Buddy:
                // Buddy needs the online flag for both entries: Join when gameInfo is anything but
                // "0", Invite when the app is in a Room.
                if (online && gameInfo != "0") {
                    menu.Add(Button.Join);
                }

                if (online && Provider.Instance.ApplicationManager.state == ApplicationState.Room) {
                    menu.Add(Button.Invite);
                }
                break;
            case State.Buddy_Online:

                // Buddy_Online adds the same entries without checking online.
                if (gameInfo != "0") {
                    menu.Add(Button.Join);
                }

                if (Provider.Instance.ApplicationManager.state == ApplicationState.Room) {
                    menu.Add(Button.Invite);
                }
                break;
           
            case State.CountryTop:
                break;

            case State.FriendActive:
                break;

            case State.FriendInvite:
                break;
            case State.WorldTop:
                break;
            case State.ClubTop:
                break;
        }

        // Saved so the next ChangeState hands it to ExitState.
        curState = state;
    }

    private void ExitState(State state) {
        switch (state) {
            case State.Buddy:
                break;
            case State.Buddy_Online:
                break;
            
            case State.CountryTop:
                break;

            case State.FriendActive:
                break;

            case State.FriendInvite:

                break;
            case State.WorldTop:
                break;
            case State.ClubTop:
                break;
        }
    }

    #region Setups
    /// <summary>
    /// true hides photo and name, false shows them; level and balance are cleared either way.
    /// </summary>
    private void SetupFriendsInvite(bool enable) {
        photo.gameObject.SetActive(!enable);
        my_name.gameObject.SetActive(!enable);
        level.text = string.Empty;
        balance.text = string.Empty;
    }
    #endregion

    #endregion

    /// <summary>
    /// The top block and the send-gift button are shown or hidden together.
    /// </summary>
    public void ActivateBlock(bool enable) {
        topBlock.SetActive(enable);
        sendGiftButton.gameObject.SetActive(enable);
    }

    /// <summary>
    /// Resets the visible fields to the default avatar and empty text; user_id, playerPhoto and the
    /// online data are kept.
    /// </summary>
    public void SetDefault() {
        avatar.sprite = defaultAvatar;
        my_name.text = string.Empty;
        level.text = string.Empty;
        balance.text = string.Empty;
    }
}
