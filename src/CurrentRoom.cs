/// <summary>The kind of room the player is in.</summary>
public enum CurrentRoom
{
    Cash,
    SitnGo
}
