/*
 * Shows an incoming PvP game request. InitMessage stores where the reply goes and the request id,
 * then loads both photos. Accept sends "1x1_accept", and every other control (ignore, close,
 * background) sends "1x1_refuse"; each closes the popup afterward.
 */
using UnityEngine;
using UnityEngine.UI;

public class PvpGameRequestPopUp : MonoBehaviour, IPopUpMsg
{
    public GameObject senderPhoto;
    public GameObject playerPhoto;

    public tk2dUIItem ignorButton;
    public tk2dUIItem acceptButton;
    public tk2dUIItem closeButton;
    public tk2dUIItem bgButton;

    private string aaid;
    public string[] receivers;

    /// <summary>
    /// Local z given to a photo once it has loaded.
    /// </summary>
    int visible = -2;

    public void InitMessage(WindowState state, params string[] msg)
    {
        // msg must hold at least four strings: sender photo, player photo, request id, and the id
        // replies go to; fewer throws IndexOutOfRangeException.
        receivers = new string[] { msg[3] };
        aaid = msg[2];

        StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(msg[0], senderPhoto, SetSenderPhotoVisible));
        StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(msg[1], playerPhoto, SetPlayerPhotoVisible));
    }

    void OnEnable()
    {
        ignorButton.OnClick += ignorButton_OnClick;
        acceptButton.OnClick += acceptButton_OnClick;
        // Close and background taps count as refusals, so dismissing the popup still answers the
        // sender.
        closeButton.OnClick += ignorButton_OnClick;
        bgButton.OnClick += ignorButton_OnClick;
    }

    void OnDisable()
    {
        ignorButton.OnClick -= ignorButton_OnClick;
        acceptButton.OnClick -= acceptButton_OnClick;
        closeButton.OnClick -= ignorButton_OnClick;
        bgButton.OnClick -= ignorButton_OnClick;
    }

    void ignorButton_OnClick()
    {
        Provider.Instance.ConnectionManager.ProposalRefused(this.receivers, new Message("1x1_refuse", this.aaid));
        Singleton<PopupViewManager>.Instance.ClosePopup();
    }

    void acceptButton_OnClick()
    {
        Provider.Instance.ConnectionManager.ProposalAccepted(this.receivers, new Message("1x1_accept", this.aaid));
        Singleton<PopupViewManager>.Instance.ClosePopup();
    }

    private void SetSenderPhotoVisible()
    {
        // Only z changes; x and y are kept.
        senderPhoto.transform.localPosition = new Vector3(senderPhoto.transform.localPosition.x, senderPhoto.transform.localPosition.y, visible);
    }

    private void SetPlayerPhotoVisible()
    {
        playerPhoto.transform.localPosition = new Vector3(playerPhoto.transform.localPosition.x, playerPhoto.transform.localPosition.y, visible);
    }
}
