/// <summary>The tabs of the profile window.</summary>
public enum ProfilePage
{
    Profile,
    Gifts,
    Combinations,
    Achievement,
    Buddy
}
