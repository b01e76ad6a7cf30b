/*
 * Hides its own object at Start unless the application state is Room.
 */
using UnityEngine;

public class InviteAllButton : MonoBehaviour {

    void Start() {
        if (Provider.Instance.ApplicationManager.state != ApplicationState.Room) {
            gameObject.SetActive(false);
        }
    }
}
