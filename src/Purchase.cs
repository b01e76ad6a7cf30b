/// <summary>What a purchase in the chips shop is for.</summary>
public enum Purchase
{
    Chips,
    Gift
}
