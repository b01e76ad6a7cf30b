using System;

/// <summary>
/// Asks the pages to slide one slot: moveLeft slides them towards +x (the left page comes to the
/// centre), otherwise towards -x (the right page comes to the centre).
/// </summary>
public class FrameMove : EventArgs
{
    public bool moveLeft;

    public FrameMove(bool moveLeft)
    {
        this.moveLeft = moveLeft;
    }
}
