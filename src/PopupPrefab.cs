using System;
using UnityEngine;

/// <summary>A window prefab of PopupViewManager, by the WindowType that opens it.</summary>
[Serializable]
public class PopupPrefab
{
    public WindowType type;
    public GameObject prefab;
}
