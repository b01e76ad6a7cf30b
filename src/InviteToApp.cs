/*
 * When the stored "LoginType" is 1, it sends a Facebook app invite. Otherwise it closes the
 * current popup and opens the Facebook connect popup.
 */
using UnityEngine;

public class InviteToApp : MonoBehaviour
{
	public void Click ()
	{
		if (PlayerPrefs.GetInt ("LoginType") == 1) {
			Provider.Instance.FacebookPost.InviteToApp ();
		} else {
			Singleton<PopupViewManager>.Instance.ClosePopup ();
			Singleton<PopupViewManager>.Instance.OpenPopup (WindowType.ConnectToFacebookPopup);
		}
	}
}
