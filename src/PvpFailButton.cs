/*
 * A tk2d button that, when clicked, marks a failed PvP attempt in the shared PlayerHolder and
 * closes the current popup; its click handler is attached only while enabled.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(tk2dUIItem))]
public class PvpFailButton : MonoBehaviour {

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
        Singleton<PlayerHolder>.Instance.pvpFailed = true;
        Singleton<PopupViewManager>.Instance.ClosePopup();
    }
}
