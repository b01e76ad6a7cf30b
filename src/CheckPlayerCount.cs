/*
 * Button that writes its playerInRoom value into RoomsViewManager and reapplies the room filter.
 * It then closes the enclosing menu through a CloseCurrentMenu on its parent, if the parent has
 * one.
 */
using UnityEngine;

public class CheckPlayerCount : MonoBehaviour
{
	public int playerInRoom;
	tk2dUIItem component;

	void OnEnable ()
	{
		// The tk2dUIItem is fetched once and reused across later enable cycles.
		if (component == null) {
			component = GetComponent<tk2dUIItem> ();
		}
		if (component != null) {
			component.OnClick += OnClick;
		}
	}

	void OnDisable ()
	{
		if (component != null) {
			component.OnClick -= OnClick;
		}
	}
	
	private void OnClick ()
	{
		SingletonCustom<RoomsViewManager>.Instance.playerInRoom = playerInRoom;
		SingletonCustom<RoomsViewManager>.Instance.SetFilter ();
		if (transform.parent != null && transform.parent.gameObject.GetComponent<CloseCurrentMenu> () != null) {
			transform.parent.gameObject.GetComponent<CloseCurrentMenu> ().OnClick ();
		}
	}
}
