using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One seat's view: who sits there and the seat's markers, which UsersMover moves with
/// staticElementsID (the slot the seat is drawn in).
/// </summary>
public class UserViewController : MonoBehaviour
{
    public int userId;
    public Text myName;
    public int staticElementsID;
    public GameObject shape;
    public GameObject dealer;
    public GameObject blinds;
    public GameObject targetChips;

    private RoomUser Player()
    {
        GameInfo info = Singleton<PlayerHolder>.Instance.gameInfo;
        return info != null && info.players != null ? info.players.Find(p => p.id == userId) : null;
    }

    /// <summary>
    /// The chips in front of the player (the stack), 0 when the seat's player is not in gameInfo.
    /// </summary>
    public decimal GetUserStack()
    {
        RoomUser user = Player();
        return user != null && user.stack != null ? user.stack.value : 0;
    }

    /// <summary>
    /// The chips the player has bet in this round (the bet shape).
    /// </summary>
    public decimal GetShapeData()
    {
        RoomUser user = Player();
        return user != null && user.betChips != null ? user.betChips.value : 0;
    }
}
