using System;

/// <summary>
/// One page of leaderboard rows for the page that stands in the given slot; a null row is an empty
/// place on the page.
/// </summary>
public class SetPage<T> : EventArgs
{
    public T[] frame;
    public FramePosition position;

    public SetPage(T[] frame, FramePosition position)
    {
        this.frame = frame;
        this.position = position;
    }
}
