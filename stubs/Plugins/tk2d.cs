// Stand-in for 2D Toolkit (tk2d) UI and sprite components: plain state and events, nothing is drawn.
// tk2dUIItem.SimulateClick raises OnClick.
using System;
using UnityEngine;

/// <summary>
/// Components here hold plain fields: ClipRect, IsOn, AnchorCamera and the colors are stored for
/// scripts to read but drive no clipping, toggling, anchoring or tinting.
/// </summary>
public class tk2dUIItem : MonoBehaviour
{
    public event Action OnClick;
    public void SimulateClick()
    {
        OnClick?.Invoke();
    }
}

/// <summary>A scroll value (0..1); setting a new one raises OnScroll.</summary>
public class tk2dUIScroll<T> : MonoBehaviour where T : tk2dUIScroll<T>
{
    [SerializeField] float value;
    public event Action<T> OnScroll;
    public float Value
    {
        get => value;
        set { var v = Mathf.Clamp01(value); if (v == this.value) return; this.value = v; OnScroll?.Invoke((T)this); }
    }
}

public class tk2dUIScrollbar : tk2dUIScroll<tk2dUIScrollbar> { }

public class tk2dUIScrollableArea : tk2dUIScroll<tk2dUIScrollableArea> { }

public class tk2dUIToggleButton : MonoBehaviour
{
    public bool IsOn;
}

public class tk2dUIUpDownButton : MonoBehaviour
{
    public bool IsDown { get; private set; }
    public void ButtonDown() { IsDown = true; }
    public void ButtonUp() { IsDown = false; }
}

public class tk2dUITextInput : MonoBehaviour
{
    [SerializeField] string text = "";
    public string Text { get => text; set => text = value ?? ""; }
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
