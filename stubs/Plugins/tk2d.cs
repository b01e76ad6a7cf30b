// Stand-in for 2D Toolkit (tk2d) UI and sprite components: plain state and events, nothing is drawn.
// tk2dUIItem.SimulateClick raises OnClick.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnClick;
    public void SimulateClick()
    {
        OnClick?.Invoke();
    }
}

public class tk2dUIScrollbar : MonoBehaviour
{
    [SerializeField] float value;
    public event Action<tk2dUIScrollbar> OnScroll;
    public float Value
    {
        get => value;
        set { var v = Mathf.Clamp01(value); if (v == this.value) return; this.value = v; OnScroll?.Invoke(this); }
    }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    [SerializeField] float value;
    public event Action<tk2dUIScrollableArea> OnScroll;
    public float Value
    {
        get => value;
        set { var v = Mathf.Clamp01(value); if (v == this.value) return; this.value = v; OnScroll?.Invoke(this); }
    }
}

public class tk2dUIToggleButton : MonoBehaviour
{
    [SerializeField] bool isOn;
    public bool IsOn
    {
        get => isOn;
        set { if (isOn == value) return; isOn = value; }
    }
}

public class tk2dUIUpDownButton : MonoBehaviour
{
    public GameObject upStateGO, downStateGO;
    public bool IsDown { get; private set; }
    public void ButtonDown() { IsDown = true; Show(); }
    public void ButtonUp() { IsDown = false; Show(); }
    void Show() { if (upStateGO != null) upStateGO.SetActive(!IsDown); if (downStateGO != null) downStateGO.SetActive(IsDown); }
}

public class tk2dUITextInput : MonoBehaviour
{
    [SerializeField] string text = "";
    public int maxCharacterLength = 30;
    public string Text
    {
        get => text;
        set { var v = value ?? ""; if (v.Length > maxCharacterLength) v = v.Substring(0, maxCharacterLength); if (v == text) return; text = v; }
    }
}

public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField] string m_text = "";
    public Color color = Color.white;
    public string text { get => m_text; set => m_text = value ?? ""; }
}

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color = Color.white;
}
public class tk2dSprite : tk2dBaseSprite { }
public class tk2dClippedSprite : tk2dBaseSprite
{
    public Rect ClipRect = new Rect(0, 0, 1, 1);
}

public class tk2dCameraAnchor : MonoBehaviour
{
    public Camera AnchorCamera;
}
