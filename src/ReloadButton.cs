/*
 * Awake calls SendLoader(true); Click hides the room buttons, loads build-index scene 1 and closes
 * the current popup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReloadButton : MonoBehaviour {

     void Awake()
    {
         Provider.Instance.ApplicationManager.SendLoader(true);
    }

    public void Click()
    {
        RoomButtonsController.Instance.SetActive(false);
        SceneManager.LoadScene(1);
        Singleton<PopupViewManager>.Instance.ClosePopup();
    }
}
