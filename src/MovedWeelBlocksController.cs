using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The wheels of the moving lobby blocks (club paper, roller); SendRotate starts or stops them all.
/// </summary>
public class MovedWeelBlocksController : Singleton<MovedWeelBlocksController>
{
	[SerializeField]
	private List<ItemRotate> weels = new List<ItemRotate> ();

	public void SendRotate (bool rotate)
	{
		foreach (ItemRotate wheel in weels) {
			if (wheel != null) {
				wheel.SendRotate (rotate);
			}
		}
	}
}
