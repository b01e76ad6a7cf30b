/// <summary>
/// Names a direction of movement: None for no move, or Down.
/// </summary>
public enum MoveDirection
{
    None,
    Down
}
