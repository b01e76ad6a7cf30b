using UnityEngine;

/// <summary>
/// The end point and direction of one page slide, handed to the slide coroutine.
/// </summary>
public class MoveSettings
{
    public Vector3 position;
    public bool moveLeft;

    public MoveSettings(Vector3 position, bool moveLeft)
    {
        this.position = position;
        this.moveLeft = moveLeft;
    }
}
