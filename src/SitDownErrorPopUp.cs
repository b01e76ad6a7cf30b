/*
 * Popup that displays the first passed string as its message, so msg must not be empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class SitDownErrorPopUp : MonoBehaviour, IPopUpMsg
{
    [SerializeField]
    private Text message = null;

    public void InitMessage(WindowState state, params string[] msg)
    {
        message.text = msg[0];
    }
}
