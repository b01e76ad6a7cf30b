/// <summary>
/// The three slots that leaderboard and club member pages slide through; the pages step through
/// them by their numeric values, so the order and the consecutive values matter.
/// </summary>
public enum FramePosition
{
    Left,
    Center,
    Right
}
