/*
 * Sends a PvP game request to PlayerHolder.MessageReciverId unless the anti-spam check blocks it.
 * If the request is sent, the current popup is replaced by the waiting popup, which gets both
 * photos. If it is blocked, the decline view is shown instead. In both cases ProfileRoot is
 * removed from the popup stack.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(tk2dUIItem))]
public class PvpRequestButton : MonoBehaviour
{
    private tk2dUIItem component;
    [HideInInspector]
    public string receiverPhoto;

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
            if (!Provider.Instance.AntiSpamManager.BlockMyPvPAntispam(Singleton<PlayerHolder>.Instance.MessageReciverId.ToString()))
            {
                // The message payload is a random number string; Random.Range with int bounds
                // never returns the upper bound.
                Provider.Instance.ConnectionManager.PvpRequest(new string[] { Singleton<PlayerHolder>.Instance.MessageReciverId.ToString() }, new Message("1x1", UnityEngine.Random.Range(0, 65485).ToString()));
                Singleton<PopupViewManager>.Instance.ClosePopup();
                Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.PvPGameRequest_Wait, WindowState.Null, Singleton<PlayerHolder>.Instance.userInfo.photo, receiverPhoto);
               
                Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType(WindowType.ProfileRoot);
            }
            else
            {
                Singleton<PlayerHandler>.Instance.ViewPvPDecline(receiverPhoto);
                Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType(WindowType.ProfileRoot);
            }
    }
}
