/// <summary>
/// Lobby speed filter; the value indexes InitSelectedSpeed.buttons and the name matches a
/// configured speed's name.
/// </summary>
public enum Speed
{
    Fast,
    Slow
}
