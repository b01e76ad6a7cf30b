/*
 * Popup message that writes a level-up congratulation into its text, using the first message
 * argument as the level.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUpPopUp : MonoBehaviour, IPopUpMsg {

	[SerializeField]
	private Text text;

	public void InitMessage(WindowState state, params string[] level)
	{
		if (text != null) {
			
			text.text = "Congratulations, you just leveled up! You reached <color=#25bade>level " + level[0] + "</color>";
		
		}
	}
}
