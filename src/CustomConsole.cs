using UnityEngine;

/// <summary>The developers' console: messages go to the log.</summary>
public static class CustomConsole
{
    public static void ShowMessage(string message)
    {
        Debug.Log("[Console] " + message);
    }
}
