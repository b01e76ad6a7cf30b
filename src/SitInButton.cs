using UnityEngine;

/// <summary>
/// The buy-in dialog's sit-in button: raises the sit-in click (RalriRen.SitDownController sits
/// down or rebuys with the chosen amount), then closes the dialog.
/// </summary>
public class SitInButton : MonoBehaviour
{
    private tk2dUIItem component;

    void OnEnable()
    {
        component = GetComponent<tk2dUIItem>();
        component.OnClick += OnClick;
    }

    void OnDisable()
    {
        component.OnClick -= OnClick;
    }

    void OnClick()
    {
        Provider.Instance.EventManager.SitInClick(Singleton<PlayerHolder>.Instance.userState);
        Singleton<PopupViewManager>.Instance.ClosePopup();
    }
}
