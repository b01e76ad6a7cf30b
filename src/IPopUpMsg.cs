/// <summary>A window component that PopupViewManager hands the opening state and message.</summary>
public interface IPopUpMsg
{
    void InitMessage(WindowState state, params string[] msg);
}
