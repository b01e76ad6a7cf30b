/*
 * Each time the object is enabled, hides every speed button and shows only the one for the current
 * speed of the rooms view manager.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using ElraTor;

public class InitSelectedSpeed : MonoBehaviour
{
    public List<GameObject> buttons;

    private void OnEnable()
    {
        InitButton();
    }

    public void InitButton()
    {
        if (buttons.Count > 0)
        {
            foreach (GameObject b in buttons)
            {
                if (b.activeSelf)
                {
                    b.SetActive(false);
                }
            }

            // The speed enum value is used directly as the list index, so the buttons must be
            // ordered to match the enum.
            buttons[((int)SingletonCustom<RoomsViewManager>.Instance.speed)].SetActive(true);
        }
    }
}
