using UnityEngine;

/// <summary>
/// The buy-in column header: tells which buy-in of a room the column stands for, minimum or
/// maximum, so the buy-in sort compares that one.
/// </summary>
public class InitBuyIn : MonoBehaviour
{
	public bool maxBuyIn;

	public decimal BuyIn (PocketRoom room)
	{
		return maxBuyIn ? room.maxBuyIn : room.minBuyIn;
	}
}
