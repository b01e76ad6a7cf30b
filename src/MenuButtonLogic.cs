using UnityEngine;

/// <summary>
/// A game menu entry; GameMenu lists them in the inspector.
/// </summary>
public class MenuButtonLogic : MonoBehaviour
{
}
