/*
 * An open room shows a loader and requests the join with an empty password. A password room
 * instead opens the private-room popup with the room id.
 */
using UnityEngine;

public class LoadRoom : MonoBehaviour
{
	public string roomId;
	public bool password;
	public string type;

	public void Click ()
	{
		if (!password) {
			Provider.Instance.ApplicationManager.SendSimpleLoader (true, "LOADING");
			Provider.Instance.ConnectionManager.GetJoinRoom (roomId, string.Empty, type);
		} else {
			Singleton<PopupViewManager>.Instance.OpenPopup (WindowType.JoinPrivateRoom, WindowState.Null, new string[]{ roomId });
		}
	}
}
