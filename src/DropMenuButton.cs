/*
 * Turns a tk2dUIItem click into a static event that carries this button's label text.
 */
using System;
using UnityEngine;

public class DropMenuButton : MonoBehaviour
{
	private tk2dUIItem button;
	private tk2dTextMesh text;
	//--------------------------
	public static event EventHandler<DropMenuClickMsg> OnDropMenuButtonClick;

	private void DropMenuButtonClick(DropMenuClickMsg e)
	{
		// Raising with no subscribers would throw, so it is skipped.
		if (OnDropMenuButtonClick != null) 
		{
			OnDropMenuButtonClick (this,e);
		}
	}

	private void OnClick()
	{
		DropMenuClickMsg message = new DropMenuClickMsg();
		message.message = text.text;

		DropMenuButtonClick(message);
	}

	//-------------------
	void OnEnable()
	{
		// Both components must be on the same GameObject, since they are fetched from it.
		text = GetComponent<tk2dTextMesh>();
		button = GetComponent<tk2dUIItem>();
		button.OnClick += this.OnClick;
	}
	
	void OnDisable()
	{
		button.OnClick -= this.OnClick;
	}
}
