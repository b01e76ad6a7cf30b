/*
 * Button that writes its Speed into RoomsViewManager, reapplies the room filter and calls
 * InitButton on the manager's speedbuttonController. It then closes the enclosing menu through a
 * CloseCurrentMenu on its parent when present.
 */
using UnityEngine;

public class CheckSpeedPlayer : MonoBehaviour
{

	public Speed speed;
	tk2dUIItem component;

	void OnEnable ()
	{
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
		SingletonCustom<RoomsViewManager>.Instance.speed = speed;
		SingletonCustom<RoomsViewManager>.Instance.SetFilter ();
		SingletonCustom<RoomsViewManager>.Instance.speedbuttonController.InitButton ();
		if (transform.parent != null && transform.parent.gameObject.GetComponent<CloseCurrentMenu> () != null) {
			transform.parent.gameObject.GetComponent<CloseCurrentMenu> ().OnClick ();
		}
	}
}
