/*
 * Confirmation popup for sending chips. InitMessage fills the texts and stores the recipient id;
 * the send button later passes that id to SendChips and closes the popup.
 */
using UnityEngine;

public class SendChipsPopUp : MonoBehaviour, IPopUpMsg
{
    public tk2dUIItem sendButton;

    public tk2dTextMesh topText;
    public tk2dTextMesh middleText;
    public tk2dTextMesh globalText;

    private string user_id;

    private void OnEnable()
    {
        sendButton.OnClick += Click;
    }

    private void OnDisable()
    {
        sendButton.OnClick -= Click;
    }

    private void Click()
    {
        Provider.Instance.ConnectionManager.SendChips(user_id);
        Singleton<PopupViewManager>.Instance.ClosePopup();
    }

    public void InitMessage(WindowState state, params string[] msg)
    {
        user_id = msg[0];
        // msg[2] is the amount; it is parsed as decimal and negated before formatting.
        topText.text = string.Format("{0} Chips", Provider.Instance.Helper.ConvertMoney(-decimal.Parse(msg[2]), 0, false));
        middleText.text = string.Format("Send {0} poker chips to {1}", Provider.Instance.Helper.ConvertMoney(-decimal.Parse(msg[2]), 0, false), msg[1]);
        var text = globalText.text;
        // globalText's current text serves as the template for {limit1} and {limit2}, which take
        // msg[3] and msg[4]. The result overwrites the template, so the placeholders are only
        // present on the first call for an instance.
        globalText.text = Provider.Instance.Helper.ConvertMoney(-decimal.Parse(msg[2]), 0, false) + (text.Replace("{limit1}", msg[3]).Replace("{limit2}", msg[4]));
    }
}
