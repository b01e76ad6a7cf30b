/*
 * Closes a Sit'n'Go result popup by moving the popup manager on to the next winner view. If the
 * root object's SNG_Winner shows first place, it also asks the connection manager to leave the
 * room.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(tk2dUIItem))]
public class CloseSNGPopUp_Button : MonoBehaviour
{
    private tk2dUIItem component;

    private void OnEnable()
    {
        component = GetComponent<tk2dUIItem>();
        component.OnClick += OnClick;
    }

    private void OnDisable()
    {
        component.OnClick -= OnClick;
    }

    private void OnClick()
    {
        Singleton<PopupViewManager>.Instance.OpenNextWinner();
        var rootWindow = transform.root;
        if (rootWindow != null)
        {
            var winner = rootWindow.gameObject.GetComponent<SNG_Winner>();
            if (winner != null)
            {
                // This compares the exact displayed text, so any change to that label's wording
                // stops the leave request.
                if (winner.place.text == "1 place in Sit'n'Go")
                {
                    Provider.Instance.ConnectionManager.GetLeaveRoom();
                }
            }
        }
    }
}
