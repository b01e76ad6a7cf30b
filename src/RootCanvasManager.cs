using UnityEngine;

/// <summary>The root canvas of the popup windows.</summary>
public class RootCanvasManager : Singleton<RootCanvasManager>
{
    /// <summary>Back to an empty canvas: every open window is closed (before a logout reloads the start).</summary>
    public void SetCanvasToDefault()
    {
        Singleton<PopupViewManager>.Instance.CloseAll();
    }
}
