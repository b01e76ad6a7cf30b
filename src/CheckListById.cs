/*
 * Subscribes OnClick to the sibling tk2dUIItem's click event while enabled and unsubscribes on
 * disable, looking the component up again on every enable.
 */
using UnityEngine;

public class CheckListById : MonoBehaviour
{
	tk2dUIItem component;

	void OnEnable ()
	{
		component = GetComponent<tk2dUIItem> ();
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
	}
}
