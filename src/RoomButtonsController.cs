using UnityEngine;

/// <summary>
/// The room's buttons; hidden while the lobby reloads.
/// </summary>
public class RoomButtonsController : MonoBehaviour
{
    public static RoomButtonsController Instance;

    void Awake()
    {
        Instance = this;
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
