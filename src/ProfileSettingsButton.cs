/*
 * Opens the Settings popup on click; if a Leaderboard popup is also in the stack, ProfileRoot is
 * taken out of the stack. The click handler is fetched and attached on each enable.
 */
using UnityEngine;

public class ProfileSettingsButton : MonoBehaviour {

    private tk2dUIItem button;

    void OnEnable()
    {
        button = GetComponent<tk2dUIItem>();
        button.OnClick += Click;
    }

    void OnDisable()
    {
        button.OnClick -= Click;
    }

    private void Click()
    {
        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.Settings);
        
        if(Singleton<PopupViewManager>.Instance.ContainPopup(WindowType.Leaderboard))
        {
            Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType(WindowType.ProfileRoot);
        }
    }
}
