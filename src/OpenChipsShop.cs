/*
 * Opens the chips shop popup with the stored player id and name, plus the loaded profile's photo.
 * The public Click first checks that in-app purchasing is initialised. If it is not, Click sets
 * ProfileController's chipsInit flag, hands it this object and calls Init instead of opening the
 * popup.
 */
using UnityEngine;

public class OpenChipsShop: MonoBehaviour, ICustomButton
{
	[HideInInspector]
	public string playerId;
	[HideInInspector]
	public string playerName;

	public void Click ()
	{
		if (Provider.Instance.InAppManager.IsInitialized ()) {
			// The null-conditional leaves the photo entry null when no profile is loaded.
			Singleton<PopupViewManager>.Instance.OpenPopup (WindowType.ChipsShop, WindowState.Null, new string[] { playerId, playerName, Singleton<PlayerHolder>.Instance.userProfile?.info.photo });
		} else {
			SingletonCustom<ProfileController>.Instance.chipsInit = true;
			SingletonCustom<ProfileController>.Instance.tempChipsData = this;
			Provider.Instance.InAppManager.Init ();
		}
	}

	/// <summary>
	/// This interface path skips the initialisation check. With a profile loaded, it also removes
	/// ProfileRoot from the popup stack and clears userProfile, so a second call opens the shop
	/// without a photo.
	/// </summary>
	void ICustomButton.Click ()
	{
		if (Singleton<PlayerHolder>.Instance.userProfile != null) {
			Singleton<PopupViewManager>.Instance.OpenPopup (WindowType.ChipsShop, WindowState.Null, new string[] { playerId, playerName, Singleton<PlayerHolder>.Instance.userProfile.info.photo });
			Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType (WindowType.ProfileRoot);
			Singleton<PlayerHolder>.Instance.userProfile = null;
		} else {
			Singleton<PopupViewManager>.Instance.OpenPopup (WindowType.ChipsShop, WindowState.Null, new string[] { playerId, playerName });
		}
	}
}
