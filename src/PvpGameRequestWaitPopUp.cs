/*
 * Waiting popup shown after a PvP request is sent. InitMessage loads the sender and receiver
 * photos from msg[0] and msg[1], and each load callback sets that photo's local z to visible,
 * which stays at its default of 0.
 */
using UnityEngine;

public class PvpGameRequestWaitPopUp : MonoBehaviour, IPopUpMsg
{
    public GameObject senderPhoto;
    public GameObject playerPhoto;

    int visible;

    public void InitMessage(WindowState state, params string[] msg)
    {
        StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(msg[0], senderPhoto, SetSenderPhotoVisible));
        StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(msg[1], playerPhoto, SetPlayerPhotoVisible));
    }

    private void SetSenderPhotoVisible()
    {
        senderPhoto.transform.localPosition = new Vector3(senderPhoto.transform.localPosition.x, senderPhoto.transform.localPosition.y, visible);
    }

    private void SetPlayerPhotoVisible()
    {
        playerPhoto.transform.localPosition = new Vector3(playerPhoto.transform.localPosition.x, playerPhoto.transform.localPosition.y, visible);
    }
}
