/*
 * Resets an attached Slider to 0 on every enable; if there is no Slider, nothing happens.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlederToDefault : MonoBehaviour
{
    private void OnEnable()
    {
        Slider sl = gameObject.GetComponent<Slider>();
        if (sl != null)
        {
            sl.value = 0;
        }
    }
}
