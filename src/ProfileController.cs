/*
 * Drives the profile window. InitPage hides the page it showed last, shows the requested one of
 * five pages and turns on that page's toggle. The handlers attached in OnEnable apply balance, VIP
 * and buddy events to the shared PlayerHolder profile, but only when the event's user id matches
 * the profile's id. InitMessage first opens the page that PopupViewManager names and then, based
 * on the window state, sets which VIP purchase buttons the Profile_Page shows. The handlers are
 * detached in OnDisable, so events raised while the object is inactive are not applied here.
 */
using UnityEngine.UI;
using UnityEngine;

public class ProfileController : SingletonCustom<ProfileController>, IPopUpMsg
{
    [SerializeField]
    Profile_Page _profile;
    [SerializeField]
    GameObject _gifts;
    [SerializeField]
    GameObject _achements;
    [SerializeField]
    GameObject _combinations;
    [SerializeField]
    GameObject _buddy;
    public Toggle ProfileToggle;
    public Toggle AchievementToggle;
    public Toggle GiftToggle;
    public Toggle CombinationsToggle;
    public Toggle BuddiesToggle;
    public Canvas UIObject;
    /// <summary>
    /// Page shown by the last InitPage call; null until the first call, which is why each case
    /// checks it before hiding it.
    /// </summary>
    GameObject _currentPage;
    public bool chipsInit;
    public OpenChipsShop tempChipsData;

    void Start()
    {
        // Points the canvas at the application's scene camera so the UI renders through it; Start
        // runs this once, on the object's first active frame.
        UIObject.worldCamera = Provider.Instance.ApplicationManager.SceneCamera;
    }

    void OnEnable()
    {
        // Each subscription is undone in OnDisable, so the handlers stay registered only while the
        // controller is enabled.
        Provider.Instance.EventManager.OnBuddyStateUpdate += UpdateBuddy;
        Provider.Instance.EventManager.OnUserBallanseUpdate += UserBallaceUpdate;
        Provider.Instance.EventManager.OnUserVipUpdate += UserVipUpdate;
    }

    void OnDisable()
    {
        Provider.Instance.EventManager.OnBuddyStateUpdate -= UpdateBuddy;
        Provider.Instance.EventManager.OnUserBallanseUpdate -= UserBallaceUpdate;
        Provider.Instance.EventManager.OnUserVipUpdate -= UserVipUpdate;
    }

    void UserBallaceUpdate(string useId, decimal amount)
    {
        // The amount is added to the balance, so it is treated as a change: a balance of 1000 with
        // an amount of -200 becomes 800. Events for other users are ignored.
        if (Singleton<PlayerHolder>.Instance.userProfile.info.id.ToString() == useId)
        {
            Singleton<PlayerHolder>.Instance.userProfile.info.balance += amount;
        }
    }

    void UserVipUpdate(string userId, string vipStatus)
    {
        if (Singleton<PlayerHolder>.Instance.userProfile.info.id.ToString() == userId)
        {
            // int.Parse throws on a non-numeric status, and info.vip then keeps its old value.
            Singleton<PlayerHolder>.Instance.userProfile.info.vip = int.Parse(vipStatus);
        }
    }

    void UpdateBuddy(string playerId, string targetId, bool add)
    {
        // The buddy flag follows add only when the event's playerId is the profile's id.
        if (playerId == Singleton<PlayerHolder>.Instance.userProfile.info.id.ToString())
        {
            if (add)
            {
                Singleton<PlayerHolder>.Instance.userProfile.buddy = true;
            }
            else
            {
                Singleton<PlayerHolder>.Instance.userProfile.buddy = false;
            }
        }
    }

    public void InitMessage(WindowState state, params string[] msg)
    {
        // Opens whichever page PopupViewManager names before the state adjusts the VIP buttons.
        InitPage(Singleton<PopupViewManager>.Instance.profilePage);
        switch (state)
        {
            // On the user's own profile the self-purchase button is hidden; states other than
            // these two leave both buttons as they are.
            case WindowState.ProFile:
                    if (_profile.buyVipSelfButton != null)
                    {
                        _profile.buyVipSelfButton.gameObject.SetActive(false);
                    }
                break;
            case WindowState.Profile_Player:
                
                    if (_profile.buyVipSelfButton != null)
                    {
                        _profile.buyVipSelfButton.gameObject.SetActive(false);
                    }

                    if (_profile.buyVipUsersButton != null)
                    {
                        // On another player's profile, the button for buying VIP for that player
                        // appears only while their vip value is 0 or less.
                        if (Singleton<PlayerHolder>.Instance.userProfile.info.vip > 0)
                        {
                            _profile.buyVipUsersButton.gameObject.SetActive(false);
                        }
                        else
                        {
                            _profile.buyVipUsersButton.gameObject.SetActive(true);
                        }
                    }
                break;
        }
    }

    public void InitPage(ProfilePage page)
    {
        // Each case hides the current page, records the new one and turns on its toggle; a page
        // value missing from the switch changes nothing.
        switch (page)
        {
            case ProfilePage.Profile:
                {
                    if (_currentPage != null)
                    {
                        _currentPage.SetActive(false);
                    }
                    _currentPage = _profile.gameObject;
                    _currentPage.SetActive(true);
                    ProfileToggle.isOn = true;
                }
                break;
            case ProfilePage.Gifts:
                {
                    if (_currentPage != null)
                    {
                        _currentPage.SetActive(false);
                    }
                    _currentPage = _gifts;
                    _currentPage.SetActive(true);
                    GiftToggle.isOn = true;
                }
                break;
            case ProfilePage.Combinations:
                {
                    if (_currentPage != null)
                    {
                        _currentPage.SetActive(false);
                    }
                    _currentPage = _combinations;
                    _currentPage.SetActive(true);
                    CombinationsToggle.isOn = true;
                }
                break;
            case ProfilePage.Achievement:
                {
                    if (_currentPage != null)
                    {
                        _currentPage.SetActive(false);
                    }
                    _currentPage = _achements;

                    _currentPage.SetActive(true);
                    AchievementToggle.isOn = true;
                }
                break;
            case ProfilePage.Buddy:
                {
                    if (_currentPage != null)
                    {
                        _currentPage.SetActive(false);
                    }
                    _currentPage = _buddy;
                    _currentPage.SetActive(true);
                    BuddiesToggle.isOn = true;
                }
                break;
        }
    }

    void SetButtonPosition(tk2dUIToggleButton button)
    {
    }
}
