/*
 * Tap handler that sets the profile popup to its Profile page and requests the current player's
 * profile.
 */
using UnityEngine;

public class OpenProfile : MonoBehaviour
{
    public void Click()
    {
        Singleton<PopupViewManager>.Instance.profilePage = ProfilePage.Profile;
        Provider.Instance.ConnectionManager.GetProfile();
    }
}
