using UnityEngine;

/// <summary>
/// The buy-in column header: the buy-in sort compares the rooms' minimum buy-in.
/// </summary>
public class InitBuyIn : MonoBehaviour
{
	public decimal BuyIn (PocketRoom room)
	{
		return room.minBuyIn;
	}
}
