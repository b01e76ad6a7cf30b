/*
 * Three-state button: the none state restores the default room filter, and the other two call
 * SortBuyInDown and SortBuyinUp with the serialized initBets.
 */
using UnityEngine;

public class SortByByIn : TriplyButton
{
	public InitBuyIn initBets;

	protected override void SetNoneState ()
	{
		SingletonCustom<RoomsViewManager>.Instance.SetDefaultFilter ();
	}

	protected override void SetOneState ()
	{
		SingletonCustom<RoomsViewManager>.Instance.SortBuyInDown (initBets);
	}

	protected override void SetTwoState ()
	{
		SingletonCustom<RoomsViewManager>.Instance.SortBuyinUp (initBets);
	}
}
