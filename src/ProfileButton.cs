/*
 * A profile tab button: clicking asks ProfileController to show its page, and OnSelected tints the
 * optional title with the Active or Inactive colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileButton : MonoBehaviour
{
    public ProfilePage profilePage;

    public Color Active;
    public Color Inactive;
    public Text title;

    public void Click()
    {
        SingletonCustom<ProfileController>.Instance.InitPage(profilePage);
    }

    public void OnSelected(bool enable)
    {
        if (title != null)
        {
            title.color = enable ? Active : Inactive;
        }
    }
}
