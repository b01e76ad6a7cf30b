/*
 * One gift tile: its picture, name, price and id. Clicking it sends the gift to GiftShop's current
 * playerId and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftShopFrame : MonoBehaviour 
{
	public GameObject photo;
	public Text my_name;
	public Text price;
	
	const int visible = -2;
	public string id;
	public Sprite defaultSprite;
	
	public void SetDefault()
	{
		// The photo object must carry an Image component.
		photo.GetComponent<Image> ().sprite = defaultSprite;
	}
	
	public void Click()
	{
		// Sends the recipient, this tile's gift id and the fixed string "0", then closes the
		// popup.
		Provider.Instance.ConnectionManager.SendGift(Singleton<GiftShop>.Instance.playerId, id,"0");
		Singleton<PopupViewManager>.Instance.ClosePopup();
	}
	
	public void SetVisible() 
	{
	}
}
