/*
 * Forwards a UI toggle's value to the room's sit-out setting, but only once LeftUIController
 * reports sit-out as initialized.
 */
using UnityEngine;
using UnityEngine.UI;
public class SitOutButton : MonoBehaviour
{
    public void OnToggle(Toggle toggle)
    {
        if (SingletonCustom<LeftUIController>.Instance.sitOutIsInit)
        {
            SingletonCustom<RoomGameManager>.Instance.SetSitOut(toggle.isOn);
        }
    }
}
