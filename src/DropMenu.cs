/*
 * Receives the static click event from every DropMenuButton, writes the clicked label into issue
 * and closes the menu.
 */
using UnityEngine;

public class DropMenu : MonoBehaviour 
{
	public tk2dTextMesh issue;
	//-----------
	void OnEnable()
	{
		// Clears any earlier selection each time the menu opens.
		if(!string.IsNullOrEmpty(issue.text))
		{
			issue.text = string.Empty;
		}

		DropMenuButton.OnDropMenuButtonClick+=DropMenuButton_OnDropMenuButtonClick;
	}
	//---------
	private void DropMenuButton_OnDropMenuButtonClick (object sender, DropMenuClickMsg e)
	{
		issue.text = e.message;
		// Deactivating triggers OnDisable, which unsubscribes, so one click is handled at most
		// once per opening.
		gameObject.SetActive(false);
	}
	
	//----------
	void OnDisable()
	{
		DropMenuButton.OnDropMenuButtonClick-=DropMenuButton_OnDropMenuButtonClick;
	}
}
