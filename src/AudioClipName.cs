/// <summary>Sound effects; the value is the index in AudioManager.clips.</summary>
public enum AudioClipName
{
    Blank3
}
