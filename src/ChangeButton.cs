/*
 * Swaps the raise/bet button for an all-in button when the shared SliderDataController reports the
 * maximum amount, and swaps back when it no longer does. The handler is subscribed only while
 * enabled, and checking allinButton's active state makes repeated notifications with the same
 * value do nothing.
 */
using UnityEngine;

public class ChangeButton : MonoBehaviour {

    public GameObject raiseBetButton;
    public GameObject allinButton;

    void OnEnable()
    {
        Singleton<SliderDataController>.Instance.OnMaxAmount += EnableEndButton;
    }

    void OnDisable()
    {
        Singleton<SliderDataController>.Instance.OnMaxAmount -= EnableEndButton;
    }

    private void EnableEndButton(bool max)
    {
        if (max && !allinButton.activeInHierarchy)
        {
            raiseBetButton.SetActive(false);
            allinButton.SetActive(true);
            Singleton<SliderDataController>.Instance.SetViewerText("All In");
        }
        else if (!max && allinButton.activeInHierarchy)
        {
            allinButton.SetActive(false);
            raiseBetButton.SetActive(true);
            Singleton<SliderDataController>.Instance.DisableViverText();
        }
    }
}
