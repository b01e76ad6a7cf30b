/*
 * Button handler that opens the buy-chips popup, then removes the buy-VIP message popup from the
 * popup stack.
 */
using UnityEngine;

public class CloseBuyVipMessage : MonoBehaviour {


	#region Action on buttons
	public void Click()
	{
		Singleton<PopupViewManager>.Instance.OpenPopup (WindowType.BuyChips, WindowState.BuyChips);
		Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType (WindowType.BuyVipMessage);
	}

	#endregion
}
