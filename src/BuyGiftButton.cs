/*
 * Lets other code trigger this object's tk2dUIItem click as though the user pressed it.
 */
using UnityEngine;

public class BuyGiftButton : MonoBehaviour, ICustomButton 
{
	tk2dUIItem item;

	void Start()
	{
		item = GetComponent<tk2dUIItem>();
	}

	public void Click()
	{
		if (item != null) 
		{
			item.SimulateClick();
		}
	}
}
