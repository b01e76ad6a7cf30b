using System;
using System.Collections.Generic;
using Firebase.Messaging;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start of the application and its scene state: subscribes the push messages, logs in as a
/// guest and loads the Lobby scene. Also the loaders, the leaderboard popup, the reconnect and the
/// cameras that the scripts use.
/// </summary>
public class ApplicationManager : MonoBehaviour
{
    public ApplicationState state = ApplicationState.StartGame;
    public CurrentRoom currentRoom;
    /// <summary>Server of the next login; 0 is the first configured server.</summary>
    public int reconnectServerId;
    /// <summary>The feed file's entries whose key contains "number" (FacebookPost fills it).</summary>
    public Dictionary<string, string> convertDataList = new Dictionary<string, string>();

    /// <summary>Camera of the popup windows: the scene's main camera.</summary>
    public Camera PopupsCamera
    {
        get { return Camera.main; }
    }

    /// <summary>Camera of the current scene: its main camera.</summary>
    public Camera SceneCamera
    {
        get { return Camera.main; }
    }

    private void Awake()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        FirebaseMessaging.TokenReceived -= OnTokenReceived;
        FirebaseMessaging.MessageReceived -= OnMessageReceived;
    }

    private void Start()
    {
        StartApplication();
    }

    /// <summary>
    /// The start: push messages, guest login on the configuration's server (ConnectionManager fills
    /// DirectoryHolder and PlayerHolder), then the Lobby scene. Runs again whenever the StartGame
    /// scene is loaded anew (reload, logout), which is why the handlers are removed before they are
    /// added.
    /// </summary>
    public void StartApplication()
    {
        state = ApplicationState.StartGame;
        FirebaseMessaging.TokenReceived -= OnTokenReceived;
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived -= OnMessageReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;
        Provider.Instance.ConnectionManager.Login(success =>
        {
            if (success)
            {
                LoadLobby();
            }
        });
    }

    private void LoadLobby()
    {
        state = ApplicationState.Lobby;
        SceneManager.LoadScene("Lobby");
    }

    /// <summary>Keeps state in step with the scene, whoever loaded it.</summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        switch (scene.buildIndex)
        {
            case 0: state = ApplicationState.StartGame; break;
            case 1: state = ApplicationState.Lobby; break;
            case 2: state = ApplicationState.Room; break;
        }
    }

    /// <summary>Unix time in seconds to a UTC date.</summary>
    public DateTime FromTimestamp(int timestamp)
    {
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(timestamp);
    }

    /// <summary>Back to the start screen (the StartGame scene), which logs in again.</summary>
    public void LoadStartScreen()
    {
        state = ApplicationState.StartGame;
        SceneManager.LoadScene("StartGame");
    }

    /// <summary>
    /// Logs in on the given server and shows its lobby; the callers name no room to rejoin. A failed
    /// login leaves the ConnectionError popup of ConnectionManager.
    /// </summary>
    public void ReconnectToServer(int serverId, string roomId)
    {
        reconnectServerId = serverId;
        SendLoader(true);
        Provider.Instance.ConnectionManager.Login(success =>
        {
            SendLoader(false);
            if (success)
            {
                LoadLobby();
            }
        });
    }

    /// <summary>Opens (true) or closes (false) the Leaderboard popup.</summary>
    public void SendLeaderBoard(bool open)
    {
        PopupViewManager popups = Singleton<PopupViewManager>.Instance;
        if (open)
        {
            if (!popups.ContainPopup(WindowType.Leaderboard))
            {
                popups.OpenPopup(WindowType.Leaderboard);
            }
        }
        else
        {
            popups.RemovePopupFromStackFromType(WindowType.Leaderboard);
        }
    }

    /// <summary>Shows (true) or hides (false) the loader window.</summary>
    public void SendLoader(bool show)
    {
        Singleton<PopupViewManager>.Instance.SetLoader(WindowType.Loader, show);
    }

    /// <summary>Shows the simple loader with a text (such as "LOADING"), or hides it.</summary>
    public void SendSimpleLoader(bool show, string text)
    {
        Singleton<PopupViewManager>.Instance.SetLoader(WindowType.SimpleLoader, show, text);
    }

    /// <summary>Keeps the push token under PlayerPrefs "FirebaseToken".</summary>
    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        PlayerPrefs.SetString("FirebaseToken", token.Token);
    }

    /// <summary>
    /// A push's data (such as the 1x1 invite, accept, refuse and ready messages) goes on exactly as
    /// the server's polled event of its "type": values holding JSON are read as JSON.
    /// </summary>
    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        if (e.Message == null || e.Message.Data == null)
        {
            return;
        }
        JObject ev = new JObject();
        foreach (KeyValuePair<string, string> pair in e.Message.Data)
        {
            ev[pair.Key] = ParseValue(pair.Value);
        }
        Provider.Instance.ConnectionManager.DispatchEvent(ev);
    }

    private static JToken ParseValue(string value)
    {
        string text = value == null ? string.Empty : value.Trim();
        if (text.StartsWith("{") || text.StartsWith("["))
        {
            try
            {
                return JToken.Parse(text);
            }
            catch (Newtonsoft.Json.JsonException)
            {
                Debug.Log("Push value kept as text: " + value);
            }
        }
        return new JValue(value);
    }
}
