/*
 * Checks that StartGame logs in as a guest, fills the directory holders with user, rooms,
 * achievements and user data, and leaves the app in the lobby state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartLogsInAsGuestFillsHoldersAndLoadsLobby()
    {
        StartGame();
        Assert.Equal(ApplicationState.Lobby, Provider.Instance.ApplicationManager.state);
        Assert.Equal("Player", Player.userInfo.userName);
        // The directory holder must match the logged-in user 1.
        Assert.Equal(1, Singleton<DirectoryHolder>.Instance.user.userId);
        Assert.NotEmpty(Singleton<DirectoryHolder>.Instance.rooms.rooms);
        Assert.NotEmpty(Singleton<DirectoryHolder>.Instance.achievements.achievements);
        Assert.True(Singleton<DirectoryHolder>.Instance.userData.success);
    }
}
