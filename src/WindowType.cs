/// <summary>The popup windows, each opened from its prefab by PopupViewManager.</summary>
public enum WindowType
{
    BuyChips,
    BuyVipMessage,
    CaptureScreen,
    ChipsShop,
    ConnectToFacebookPopup,
    ConnectionError,
    CreateRoom,
    GiftsShop,
    HelpFacebook,
    JoinPrivateRoom,
    Leaderboard,
    ProClubManager_StartPage,
    ProfileRoot,
    PvPGameRequest_Wait,
    RequestLoader,
    SendChips,
    Settings,
    SitDownError,
    ViewMessage,
    /// <summary>Loader of ApplicationManager.SendLoader.</summary>
    Loader,
    /// <summary>Loader with a text, of ApplicationManager.SendSimpleLoader.</summary>
    SimpleLoader,
    LevelUp,
    /// <summary>Sit&amp;Go winner (SNG_Winner), message (place, name, amount, photo).</summary>
    SNGWinner,
    /// <summary>The buy-in dialog (RalriRen.SitDownController).</summary>
    SitDown,
    PvPDecline,
    /// <summary>Invite to a 1x1 game (PvpGameRequestPopUp).</summary>
    PvPGameRequest,
    JackpotWinner
}
