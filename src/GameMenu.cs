/*
 * Holds menu button references and runs a sound-button setup step on Start.
 */
using UnityEngine;


public class GameMenu:MonoBehaviour
{
	public MenuButtonLogic[] menuButton;
	//-------------------
	void Start()
	{
		InitSoundButton();
	}
	
	private void InitSoundButton()
	{
	}
}
