/*
 * Opens the gift shop popup for playerId and drops the profile popup from the stack.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(tk2dUIItem))]
public class OpenGiftShopButton : MonoBehaviour
{
	private tk2dUIItem component;

	[HideInInspector]
	public string playerId;
	
	void OnEnable()
	{
		component = GetComponent<tk2dUIItem>();
		component.OnClick += this.OnClick;
	}	
	
	void OnDisable()
	{
		component.OnClick -= this.OnClick;
	}
	
	//----------------------
	private void OnClick()
	{
		// playerId is passed as the only message string; GiftShop.InitMessage takes its player id
		// from msg[0].
		Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.GiftsShop,WindowState.Null,new string[] {playerId});
		Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType (WindowType.ProfileRoot);
	}
}
