/*
 * Shows the loader as soon as it wakes; clicking reconnects to the saved reconnectServerId and
 * closes the popup.
 */
using UnityEngine;

public class Reconnect : MonoBehaviour
{
	void Awake ()
	{
		Provider.Instance.ApplicationManager.SendLoader (true);
	}

	public void Click ()
	{
		Provider.Instance.ApplicationManager.ReconnectToServer (Provider.Instance.ApplicationManager.reconnectServerId, string.Empty);
		Singleton<PopupViewManager>.Instance.ClosePopup ();
	}
}
