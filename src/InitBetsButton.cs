/*
 * Sends clicks on this object's tk2dUIItem to CreateRoomController.InitBets with the direction set
 * in the Inspector, and holds the subscription only while enabled.
 */
using UnityEngine;

public class InitBetsButton : MonoBehaviour
{
    public ButtonDirection direction;

    private tk2dUIItem component;

    private void OnEnable()
    {
        component = GetComponent<tk2dUIItem>();
        if (component != null) component.OnClick += OnClick;
    }

    private void OnDisable()
    {
        if (component != null) component.OnClick -= OnClick;
    }

    private void OnClick()
    {
        Singleton<CreateRoomController>.Instance.InitBets(direction);
    }
}
