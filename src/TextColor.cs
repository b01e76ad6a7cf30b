/// <summary>Colour of a chat line (ChatData).</summary>
public enum TextColor
{
    White,
    Yellow
}
