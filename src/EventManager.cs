using System;

/// <summary>
/// The game's events, each with the method that raises it. ConnectionManager raises the server's
/// (balances, vip, buddies, jackpot, room messages); the buy-in dialog raises the sit-in click.
/// </summary>
public class EventManager
{
    /// <summary>The player's new balance.</summary>
    public event Action<decimal> OnUpdateBallance;
    /// <summary>A change (delta) of a user's balance.</summary>
    public event Action<string, decimal> OnUserBallanseUpdate;
    public event Action<string, string> OnUserVipUpdate;
    /// <summary>(player id, buddy id, added) after a buddy request is answered or a buddy removed.</summary>
    public event Action<string, string, bool> OnBuddyStateUpdate;
    public event Action<string> OnGetJackpot;
    public event Action<UserState> OnSitInClick;
    /// <summary>A room message such as hello.</summary>
    public event EventHandler<MessageData> OnMessage;

    public void UpdateBallance(decimal balance)
    {
        if (OnUpdateBallance != null)
            OnUpdateBallance(balance);
    }

    public void UserBallanseUpdate(string userId, decimal amount)
    {
        if (OnUserBallanseUpdate != null)
            OnUserBallanseUpdate(userId, amount);
    }

    public void UserVipUpdate(string userId, string vip)
    {
        if (OnUserVipUpdate != null)
            OnUserVipUpdate(userId, vip);
    }

    public void BuddyStateUpdate(string playerId, string buddyId, bool add)
    {
        if (OnBuddyStateUpdate != null)
            OnBuddyStateUpdate(playerId, buddyId, add);
    }

    public void GetJackpot(string value)
    {
        if (OnGetJackpot != null)
            OnGetJackpot(value);
    }

    public void SitInClick(UserState state)
    {
        if (OnSitInClick != null)
            OnSitInClick(state);
    }

    public void NewMessage(MessageData data)
    {
        if (OnMessage != null)
            OnMessage(this, data);
    }

    /// <summary>Tells the player whether a Facebook post or share went through.</summary>
    public void ShowLobbyConfratulation(bool success)
    {
        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null,
            success ? "Congratulations! Your post is on Facebook." : "Sorry, the post could not be published.");
    }
}
