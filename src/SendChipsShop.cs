/*
 * Popup view showing the first message string; msg must hold at least one entry.
 */
using UnityEngine;

public class SendChipsShop : MonoBehaviour ,IPopUpMsg
{
	public tk2dTextMesh message;

	public void InitMessage(WindowState state, params string[] msg)
	{
		message.text = msg[0];
	}
}
