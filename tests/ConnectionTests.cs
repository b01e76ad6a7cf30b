using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ConnectionTests : GameTest
{
    static ConnectionManager Connection => Provider.Instance.ConnectionManager;
    static int SceneIndex => SceneManager.GetActiveScene().buildIndex;
    static string Message => WindowText(WindowType.ViewMessage) ?? "";

    [Fact]
    public void ServerDownTriesTheNextPortThenOpensConnectionError()
    {
        // nothing answers: the start stays on StartGame with ConnectionError, from the first port again
        Server.Stop();
        PlayerPrefs.SetString("deviceId", MainDevice);
        SceneManager.LoadScene(0);
        Assert.True(Until(() => IsOpen(WindowType.ConnectionError)));
        Assert.Equal(0, SceneIndex);
        Assert.Equal(0, Connection.portIndex);
        // only the second port answers: the reconnect goes on to it
        var second = new GameServer.Server();
        second.Start("127.0.0.1", 7102);
        try
        {
            Go("reconnect").AddComponent<Reconnect>().Click();
            Assert.True(Until(() => SceneIndex == 1));
            Assert.Equal(1, Connection.portIndex);
            Assert.Equal(51600m, Player.userInfo.balance);
            Assert.False(IsOpen(WindowType.ConnectionError));
            // the server goes away: the next request ends in ConnectionError
            second.Stop();
            Go("profile").AddComponent<OpenProfile>().Click();
            Assert.True(Until(() => IsOpen(WindowType.ConnectionError)));
            Assert.Equal(0, Connection.portIndex);
        }
        finally
        {
            second.Stop();
        }
    }

    [Fact]
    public void PolledEventsMoveBalanceGiftsAndBuddies()
    {
        StartGame();
        var buddies = new System.Collections.Generic.List<string>();
        Provider.Instance.EventManager.OnBuddyStateUpdate += (p, b, add) => buddies.Add(p + b + add);
        Server.PostEvent(1, "{\"type\":\"chips\",\"amount\":1000,\"sender\":{\"id\":\"2\",\"name\":\"Ann\"},\"balance\":52600}");
        Assert.True(Until(() => Player.Balance == 52600m && Player.userInfo.balance == 52600m, 5));
        Server.PostEvent(1, "{\"type\":\"balance\",\"balance\":40000}");
        Assert.True(Until(() => Player.Balance == 40000m, 5));
        Server.PostEvent(1, "{\"type\":\"gift\",\"gift\":{\"id\":5,\"name\":\"Rose\"},\"sender\":{\"id\":\"2\",\"name\":\"Ann\"}}");
        Assert.True(Until(() => Message == "Ann sent you a gift: Rose", 5));
        // a buddy request from Carl, then asking Carl back makes buddies at once
        Server.PostEvent(1, "{\"type\":\"buddy_request\",\"sender\":{\"id\":\"4\",\"name\":\"Carl\"}}");
        Assert.True(Until(() => Message == "Carl wants to be your buddy", 5));
        Server.User(1).requests.Add(4);
        Provider.Instance.ConnectionManager.SendBuddyRequest("4");
        Assert.True(Until(() => buddies.Contains("41True")));
        Assert.Contains(4, Server.User(1).buddies);
        Assert.Contains(Server.Events[4], e => (string)e["type"] == "buddy_response");
        // the other side's answer to the player's request
        Server.PostEvent(1, "{\"type\":\"buddy_response\",\"receiver\":{\"id\":\"5\",\"name\":\"Dana\"}}");
        Assert.True(Until(() => buddies.Contains("51True") && Message == "Dana is your buddy now", 5));
    }

    [Fact]
    public void AcceptedOneOnOneOpensATwoSeatRoomForBoth()
    {
        StartGame();
        // the inviter is told that Ann accepted: a room for two, Ann gets the ready message
        Server.PostEvent(1, "{\"type\":\"1x1_accept\",\"aaid\":\"77\",\"sender\":{\"id\":\"2\",\"name\":\"Ann\",\"photo\":\"\"}}");
        Assert.True(Until(() => SceneIndex == 2, 6));
        Assert.Equal("Player VS Ann", Player.roomInfo.roomName);
        Assert.Equal(2, Player.roomInfo.maxPlaces);
        Assert.Contains(1, Server.Room(Player.roomInfo.roomId).joined);
        var ready = Server.Events[2].Single(e => (string)e["type"] == "1x1_ready");
        Assert.Equal(Player.roomInfo.roomId, (string)ready["roomId"]);
        Assert.Equal("77", (string)ready["aaid"]);
        // the invitee's side: the ready message takes the player into the named room
        Server.PostEvent(1, "{\"type\":\"1x1_ready\",\"roomId\":\"r6\",\"gameType\":\"poker\",\"sender\":{\"id\":\"3\"}}");
        Assert.True(Until(() => Player.roomInfo.roomId == "r6", 6));
        Assert.Contains(1, Server.Room("r6").joined);
    }
}
