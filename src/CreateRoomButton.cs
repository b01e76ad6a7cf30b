/*
 * Forwards clicks on this object's tk2dUIItem to CreateRoomController.CreateRoom, subscribing
 * while enabled and unsubscribing when disabled.
 */
using UnityEngine;

public class CreateRoomButton : MonoBehaviour
{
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
        Singleton<CreateRoomController>.Instance.CreateRoom();
    }

}
