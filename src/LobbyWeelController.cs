/*
 * Starts every serialized ItemRotate spinning at startup and forwards later SendRotate calls to
 * each list entry, skipping null slots.
 */
using UnityEngine;
using System.Collections.Generic;

public class LobbyWeelController : Singleton<LobbyWeelController>
{
	[SerializeField] 
	private List<ItemRotate> weels = new List<ItemRotate>();

	void Start ()
	{
		SendRotate (true);
	}

	public void SendRotate (bool rotate)
	{
		if (weels.Count > 0) {
			foreach (ItemRotate wheel in weels) {
				if (wheel != null) {
					wheel.SendRotate (rotate);
				}
			}
		}
	}
}
