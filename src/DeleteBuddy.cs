/*
 * Sends a buddy-delete request for playerId when this object's tk2dUIItem is clicked.
 */
using UnityEngine;

public class DeleteBuddy : MonoBehaviour
{
	private tk2dUIItem component;

	[HideInInspector]
	public string playerId;
	
	void OnEnable()
	{
		component = GetComponent<tk2dUIItem>();
		// Subscribes in OnEnable and unsubscribes in OnDisable, so the handler is registered once
		// per enabled period.
		component.OnClick += this.OnClick;
	}	
	
	void OnDisable()
	{
		component.OnClick -= this.OnClick;
	}

	//---------------------------
	private void OnClick()
	{
		// playerId must be set before the click; it is hidden from the inspector.
		Provider.Instance.ConnectionManager.SendBuddyDelete(playerId);
	}
}
