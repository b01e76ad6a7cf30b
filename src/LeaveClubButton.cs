/*
 * Forwards the tk2dUIItem's click to the static OnLeaveClick event, with the button as sender,
 * only while the object is enabled.
 */
using System;
using UnityEngine;

/// <summary>
/// The leave-club button: its click raises OnLeaveClick, which ProClubManagerController handles.
/// </summary>
[RequireComponent(typeof(tk2dUIItem))]
public class LeaveClubButton : MonoBehaviour
{
    public static event EventHandler OnLeaveClick;

    private tk2dUIItem item;

    private void OnEnable()
    {
        item = GetComponent<tk2dUIItem>();
        if (item != null)
        {
            item.OnClick += Click;
        }
    }

    private void OnDisable()
    {
        if (item != null)
        {
            // Unsubscribing here keeps a re-enabled button from adding Click twice, which would
            // raise OnLeaveClick twice per click.
            item.OnClick -= Click;
        }
    }

    private void Click()
    {
        if (OnLeaveClick != null)
        {
            OnLeaveClick(this, EventArgs.Empty);
        }
    }
}
