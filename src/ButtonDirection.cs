/// <summary>
/// Names a button direction, with exactly two values: Left and Right.
/// </summary>
public enum ButtonDirection
{
    Left,
    Right
}
