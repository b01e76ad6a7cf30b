/*
 * Tap handler on a leaderboard entry. It sets the profile popup to open on its Profile page, then
 * requests that user's profile using the frame's user_id parsed as an integer.
 */
using UnityEngine;

public class LeaderboardOpenPopup : MonoBehaviour, ICustomButton
{
    public LeaderboardFrame frame;

    public void Click()
    {
        if (frame != null)
        {
            Singleton<PopupViewManager>.Instance.profilePage = ProfilePage.Profile;
            Provider.Instance.ConnectionManager.GetUserProfile(int.Parse(frame.user_id));
        }
    }
}
