/*
 * Pairs a WindowType with the GameObject that shows it.
 */
using UnityEngine;

public class NotPopUp
{
	public GameObject window;
	public WindowType name;

	public NotPopUp(WindowType type, GameObject obj)
	{
		name = type;
		window = obj;
	}
}
