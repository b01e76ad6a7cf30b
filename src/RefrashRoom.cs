/*
 * Button handler that asks the rooms view manager to refresh rooms.
 */
using UnityEngine;
using ElraTor;

public class RefrashRoom : MonoBehaviour
{
    public void Click()
    {
        SingletonCustom<RoomsViewManager>.Instance.RefrashRoom();
    }
}
