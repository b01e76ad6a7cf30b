/*
 * Handles the join button of the private-room popup. On click it shows an error popup when the
 * password field is empty; otherwise it asks the connection manager to join the room id held by
 * JoinPrivateRoomController with that password. The click handler is attached in Start and
 * detached in OnDestroy.
 */
namespace ElraTor
{
	using UnityEngine;

	public class JoinPrivateRoom : MonoBehaviour
	{
		tk2dUIItem component;
        
		#region Unity Methods

		void Start()
		{
		
			component = GetComponent<tk2dUIItem>();
			if (component != null)
				component.OnClick += OnClick;
		}

		void OnDestroy()
		{
			if (component != null)
				component.OnClick -= OnClick;
		}

		void OnClick()
		{
		
			if (Singleton<JoinPrivateRoomController>.Instance.password.Text == string.Empty) {

				Singleton<PopupViewManager> .Instance.OpenPopup(WindowType.SitDownError, WindowState.Null, "Wrong password!!!");

			} else {
			
				Provider.Instance.ConnectionManager.GetJoinRoom (Singleton<JoinPrivateRoomController> .Instance.roomId, Singleton<JoinPrivateRoomController>.Instance.password.Text, "poker");
			}
		}

		#endregion
	}
}
