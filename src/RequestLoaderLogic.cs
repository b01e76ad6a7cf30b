/*
 * Thirty seconds after Start, unless its GameObject is deactivated or destroyed first, opens
 * ConnectionError and removes RequestLoader from the popup stack.
 */
using UnityEngine;
using System.Collections;

public class RequestLoaderLogic : MonoBehaviour {

	IEnumerator Start()
	{
		yield return new WaitForSeconds (30f);

		Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ConnectionError);
		Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType(WindowType.RequestLoader);
	}
}
