using System.Collections;
using UnityEngine;

/// <summary>
/// Shows that a 1x1 invitation did not go out (or was refused): the PvPDecline window with the
/// player's photo and the other player's.
/// </summary>
public class PlayerHandler : Singleton<PlayerHandler>
{
    public float declineDelay = 0.5f;

    public void ViewPvPDecline(string photo)
    {
        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.PvPDecline, WindowState.Null, Singleton<PlayerHolder>.Instance.userInfo.photo, photo);
    }

    /// <summary>
    /// The same after a short wait, so the window that started it can close first.
    /// </summary>
    public IEnumerator Wait_1X1_Decline(string photo)
    {
        yield return new WaitForSeconds(declineDelay);
        ViewPvPDecline(photo);
    }
}
