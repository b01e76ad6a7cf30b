/*
 * Fills the jackpot winner popup from a string array passed to InitMessage: the winner's name, the
 * combination, the chip amount, a photo reference and then the cards. The photo loads in a
 * coroutine whose callback marks it loaded; if the object is enabled again before that happens,
 * OnEnable starts the load again from the stored message. Card names become sprites through the
 * room game manager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class JackpotWinner : MonoBehaviour, IPopUpMsg {

    public Image[] cards;
    public Text playerName;
    public Text combination;
    public Text chips;
    public GameObject photo;
    [SerializeField]
    private FbPostButton shareButton;//sharebutton
    [SerializeField]
    private FbPostButton bgShareButton;
    private int visible = -1;
    private string[] _msg;
    private bool _isLoaded;

    /// <summary>
    /// msg needs at least four entries: 0 is the name (also given to each share button that is
    /// set), 1 the combination text, 2 the chip amount shown with " Chips" appended, 3 the photo
    /// reference for LoadPhoto; entries from 4 on are card names.
    /// </summary>
    public void InitMessage(WindowState state, params string[] msg) {
        if (shareButton != null) {
            shareButton.userName = msg[0];
        }
        if (bgShareButton != null) {
            bgShareButton.userName = msg[0];
        }

        if (playerName != null) {
            playerName.text = msg[0];
        }

        combination.text = msg[1];
        chips.text = msg[2] + " Chips";

        StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(msg[3], photo, SetVisible));

        SetCombinationCards(msg);
        // Kept so OnEnable can retry the photo load with msg[3].
        _msg = msg;
    }

    void SetVisible() {
        // LoadPhoto calls this when done; it sets the photo's local z to visible (-1), keeps x and
        // y, and marks the load done so OnEnable won't repeat it.
        photo.transform.localPosition = new Vector3(photo.transform.localPosition.x, photo.transform.localPosition.y, visible);
        _isLoaded = true;
    }

    void OnEnable() {
        if (_msg != null) {
            if (photo != null) {
                if (!_isLoaded) {
                    StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(_msg[3], photo, SetVisible));
                }
            }
        }

    }

    private void SetCombinationCards(string[] cardsName) {
        // Card names start at index 4 and fill cards from slot 0, so a 9-entry message shows
        // cards[0] to cards[4]; cards needs a slot for each name, and slots without a name are
        // left as they were.
        for (int i = 4; i < cardsName.Length; i++) {
            cards[i - 4].transform.gameObject.SetActive(true);
            cards[i - 4].sprite = SingletonCustom<RoomGameManager>.Instance.GetCard(cardsName[i]).GetComponent<SpriteRenderer>().sprite;
        }
    }

    private string GetSpriteName(string name) {
        string result = string.Empty;

        int i = name.IndexOf("_");
        string num = name.Substring(0, i);
        string suit = name.Substring(i + 1);

        switch (suit) {
            case "CLUBS":
                result += "crusade-";
                break;
            case "SPADES":
                result += "peak-";
                break;
            case "DIAMONDS":
                result += "diamonds-";
                break;
            case "HEARTS":
                result += "hearts-";
                break;
            default:
                Debug.Log("Error " + suit);
                break;
        }

        switch (num) {
            case "TWO":
                result += "02";
                break;
            case "THREE":
                result += "03";
                break;
            case "FOUR":
                result += "04";
                break;
            case "FIVE":
                result += "05";
                break;
            case "SIX":
                result += "06";
                break;
            case "SEVEN":
                result += "07";
                break;
            case "EIGHT":
                result += "08";
                break;
            case "NINE":
                result += "09";
                break;
            case "TEN":
                result += "10";
                break;
            case "JACK":
                result += "11";
                break;
            case "QUEEN":
                result += "12";
                break;
            case "KING":
                result += "13";
                break;
            case "ACE":
                result += "14";
                break;
            default:
                Debug.Log("Error " + num);
                break;
        }
        return result;
    }
}
