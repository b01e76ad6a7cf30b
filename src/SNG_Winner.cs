using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Sit&amp;Go winner window: msg[0] place, msg[1] name, msg[2] amount won, msg[3] the
/// winner's photo.
/// </summary>
public class SNG_Winner : MonoBehaviour, IPopUpMsg
{
    public Text place;
    public Text playerName;
    public Text amount;
    public GameObject photo;

    public void InitMessage(WindowState state, params string[] msg)
    {
        place.text = msg[0] + " place in Sit'n'Go";
        playerName.text = msg[1];
        amount.text = msg[2] + " Chips";
        if (photo != null)
        {
            StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(msg[3], photo));
        }
    }
}
