/*
 * Keeps the leaderboard tab in line with club membership: Start hides it when the stored user data
 * has no club, and later successful club leave or join responses hide or show it. Events are
 * attached in OnEnable and detached in OnDisable.
 */
using UnityEngine;

public class DisableLeaderboardTab : MonoBehaviour {

    public GameObject leaderboardTab;

    void OnEnable() {
		Provider.Instance.ConnectionManager.OnClubLeave += ConnectionManager_OnClubLeave;
		Provider.Instance.ConnectionManager.OnJoinClub += ConnectionManager_OnJoinClub;
    }

    void OnDisable() {
        Provider.Instance.ConnectionManager.OnClubLeave -= ConnectionManager_OnClubLeave;
        Provider.Instance.ConnectionManager.OnJoinClub -= ConnectionManager_OnJoinClub;
    }

    void ConnectionManager_OnClubLeave(object sender, ConnectionManager.ClubResponse e) {
        if (e.success) {
            leaderboardTab.gameObject.SetActive(false);
            // A leave also puts the leaderboard controller back into its friends state; failed
            // responses change nothing.
            SingletonCustom<LeaderBoardController>.Instance.ResetToFriendsState();
        }
    }

    void ConnectionManager_OnJoinClub(object sender, ConnectionManager.ClubResponse e) {
        if (e.success) {
            leaderboardTab.gameObject.SetActive(true);
        }
    }

    void Start() {
        if (Singleton<DirectoryHolder>.Instance.userData.club == null) {
			leaderboardTab.gameObject.SetActive( false );
        }
    }
}
