using System;
using UnityEngine;

/// <summary>
/// A button whose action is assigned from code; a touch (CustomButtonHelper) or a uGUI handler
/// clicks it.
/// </summary>
public class CustomButton : MonoBehaviour, ICustomButton
{
    public Action OnClick;

    public void Click()
    {
        if (OnClick != null)
        {
            OnClick();
        }
    }
}
