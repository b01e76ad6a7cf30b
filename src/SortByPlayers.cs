/*
 * Three-state button: the none state restores the default room filter, and the other two call
 * SortByPlayerDown and SortByPlayerUp.
 */
using UnityEngine;

public class SortByPlayers : TriplyButton
{
	protected override void SetNoneState ()
	{
		SingletonCustom<RoomsViewManager>.Instance.SetDefaultFilter ();
	}

	protected override void SetOneState ()
	{
		SingletonCustom<RoomsViewManager>.Instance.SortByPlayerDown ();
	}

	protected override void SetTwoState ()
	{
		SingletonCustom<RoomsViewManager>.Instance.SortByPlayerUp ();
	}
}
