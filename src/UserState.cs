/// <summary>
/// The player's state at the table; None while not seated (watching or in the lobby).
/// </summary>
public enum UserState
{
    None,
    Fold,
    Play,
    SitIn,
    NoMoney
}
