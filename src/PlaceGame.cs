using UnityEngine;

/// <summary>
/// A seat at the table: rootObject (with its UserViewController) shows the player sitting there,
/// freePlace the button that takes the free seat. placeId is the server's place number.
/// </summary>
public class PlaceGame : MonoBehaviour
{
    public int placeId;
    public GameObject rootObject;
    public GameObject freePlace;

    /// <summary>
    /// The free seat's button: picks this place and opens the buy-in dialog.
    /// </summary>
    public void Click()
    {
        SingletonCustom<RoomGameManager>.Instance.SelectPlace(placeId);
    }
}
