/*
 * Maps the three TriplyButton states onto RoomsViewManager: the none state restores the default
 * filter, and states one and two call SortBuyNameDown and SortBuyNameUp.
 */
using UnityEngine;

public class CheckListBuyName : TriplyButton
{
	protected override void SetNoneState ()
	{
		SingletonCustom<RoomsViewManager>.Instance.SetDefaultFilter ();
	}

	protected override void SetOneState ()
	{
		SingletonCustom<RoomsViewManager>.Instance.SortBuyNameDown ();
	}

	protected override void SetTwoState ()
	{
		SingletonCustom<RoomsViewManager>.Instance.SortBuyNameUp ();
	}
}
