/*
 * Toggle handler that copies its isOn value into RoomsViewManager's emptyView or fullView, chosen
 * by ident, and then reapplies the room filter.
 */
using UnityEngine;

public class CheckEmptyRoom : MonoBehaviour
{
	public enum Ident
	{
		Empty = 0,
		Full = 1,
	}

	public UnityEngine.UI.Toggle control;

	public CheckEmptyRoom.Ident ident;

	public void Click ()
	{
		if (ident == Ident.Empty) {
			SingletonCustom<RoomsViewManager>.Instance.emptyView = control.isOn;
			SingletonCustom<RoomsViewManager>.Instance.SetFilter ();
		} else {
			SingletonCustom<RoomsViewManager>.Instance.fullView = control.isOn;
			SingletonCustom<RoomsViewManager>.Instance.SetFilter ();
		}
	}

	/// <summary>
	/// Turns the toggle on and writes true into the same flag, but does not call SetFilter, so the
	/// list is only refreshed by a later call.
	/// </summary>
	public void ToDefault ()
	{
		control.isOn = true;
		if (ident == Ident.Empty) {
			SingletonCustom<RoomsViewManager>.Instance.emptyView = control.isOn;
		} else {
			SingletonCustom<RoomsViewManager>.Instance.fullView = control.isOn;
		}
	}
}
