/// <summary>
/// The leaderboard tabs; the buddies tab shows all buddies or only the online ones.
/// </summary>
public enum TabLeaderbordName
{
    Friends,
    Country,
    World,
    Club,
    AllBuddies,
    Online
}
