/*
 * Switches a day marker from its start object to its active object and tints its text, doing
 * nothing when activState is unassigned.
 */
using UnityEngine;

public class DailyBonusDay : MonoBehaviour {

    public GameObject startState;
    public GameObject activState;
    public tk2dTextMesh text;

    public void SetActive(Color32 activColor)
    {
        if(activState != null)
        {
            startState.SetActive(false);
            activState.SetActive(true);
            text.color = activColor;
        }
    }
}
