/// <summary>
/// Sound on or off; AudioManager stores it as an int in PlayerPrefs.
/// </summary>
public enum AudioState
{
    PlayAll,
    MuteAll
}
