using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The room's left panel. Its sit-out toggle starts from the player's seat state; only after that
/// does SitOutButton pass toggle changes on (sitOutIsInit).
/// </summary>
public class LeftUIController : SingletonCustom<LeftUIController>
{
    public Toggle sitOutToggle;
    [HideInInspector]
    public bool sitOutIsInit;

    void Start()
    {
        GameInfo info = Singleton<PlayerHolder>.Instance.gameInfo;
        RoomUser me = info != null && info.players != null ? info.players.Find(p => p.id == Singleton<PlayerHolder>.Instance.userInfo.id) : null;
        sitOutToggle.isOn = me != null && me.state != null && me.state.status == "sitout";
        sitOutIsInit = true;
    }
}
