/*
 * Deactivates the assigned currentMenu GameObject when its tk2dUIItem is clicked. OnClick is
 * public so the player-count and speed selectors can close the menu directly.
 */
using UnityEngine;

public class CloseCurrentMenu : MonoBehaviour
{
	tk2dUIItem component;

	public GameObject currentMenu;
	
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
	
	public void OnClick ()
	{
		if (currentMenu != null) {
			currentMenu.SetActive (false);
		}
	}
}
