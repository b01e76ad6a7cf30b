using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part: builds the StartGame scene's objects, drives frames until the lobby is
/// reached and prints what the lobby shows. The game server stand-in must be running.
/// </summary>
public static class Program
{
    public static int Main()
    {
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.buildIndex != 0) return;
            GameObject cam = new GameObject("Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            new GameObject("PopupViewManager").AddComponent<PopupViewManager>();
            new GameObject("Provider").AddComponent<Provider>();
        };
        SceneManager.LoadScene(0);
        if (!EngineHost.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 1, 20))
        {
            Console.Error.WriteLine("The lobby was not reached: is the game server stand-in running?");
            return 1;
        }
        PlayerHolder player = Singleton<PlayerHolder>.Instance;
        Console.WriteLine("Player: " + player.userInfo.userName + " (id " + player.userInfo.id + ")");
        Console.WriteLine("Balance: " + Provider.Instance.Helper.ConvertMoney(-player.Balance, 0));
        Console.WriteLine("Rooms:");
        foreach (PocketRoom room in Singleton<DirectoryHolder>.Instance.rooms.rooms)
            Console.WriteLine("  " + room.roomName + "  " + room.takenPlaces + "/" + room.maxPlaces
                + "  small bet " + room.smallBet + (room.password ? "  (password)" : ""));
        return 0;
    }
}
