/*
 * Keeps a flag that is true only while this component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class AmountSlider : MonoBehaviour {

    Slider component;

    void OnEnable()
    {
        check = true;
    }
    void OnDisable()
    {
        check = false;
    }

    bool check;
    void Update()
    {
    }
}
