/// <summary>The state a window opens in (passed to IPopUpMsg.InitMessage).</summary>
public enum WindowState
{
    Null,
    BuyChips,
    HelpSupport,
    ProFile,
    Profile_Player,
    Settings
}
