/*
 * Sit-out checkbox that resets itself when the current user's hello message arrives. It turns off
 * the first toggle child if that toggle is on, reports sit-out off to the room, and then hides.
 */
using UnityEngine;

public class SitOutCheckBox : MonoBehaviour
{
    private void Start()
    {
        // The handler stays subscribed from Start until OnDestroy, so events keep arriving while
        // the object is hidden; the activeInHierarchy check ignores them then.
        Provider.Instance.EventManager.OnMessage += EventManager_OnMessage;
    }

    private void EventManager_OnMessage(object sender, MessageData data)
    {
        if (data.userId == Singleton<PlayerHolder>.Instance.userInfo.id && data.message == IncommingMessage.hello && gameObject.activeInHierarchy)
        {
            foreach (Transform child in transform)
            {
                var toggle = child.gameObject.GetComponent<tk2dUIToggleButton>();
                if (toggle != null)
                {
                    if (toggle.IsOn)
                    {
                        toggle.IsOn = false;
                        SingletonCustom<RoomGameManager>.Instance.SetSitOut(toggle.IsOn);
                    }
                    break;
                }
            }

            gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        Provider.Instance.EventManager.OnMessage -= EventManager_OnMessage;
    }
}
