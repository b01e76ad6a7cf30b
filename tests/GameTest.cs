using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh engine and a fresh game server stand-in on the configuration's
/// ports (127.0.0.1 7101, 7102, 7201) for each test, and builders that make the scenes' and the
/// windows' objects as the inspector would (fields set before the first Awake).
/// </summary>
public abstract class GameTest : IDisposable
{
    public const string MainDevice = "device-main-0001";
    protected readonly GameServer.Server Server = new GameServer.Server();
    /// <summary>What the host builds in a scene (0 StartGame, 1 Lobby, 2 Room), after the camera.</summary>
    protected readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
    private readonly List<PopupPrefab> windows = new List<PopupPrefab>();

    protected GameTest()
    {
        EngineHost.Reset();
        Server.Start("127.0.0.1", 7101, 7102, 7201);
        SceneManager.sceneLoaded += OnSceneLoaded;
        Window(WindowType.ViewMessage, MessageWindow);
        Window(WindowType.SitDownError, MessageWindow);
        Window(WindowType.ConnectionError, root => { });
    }

    public virtual void Dispose()
    {
        EngineHost.Reset();
        Server.Stop();
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        GameObject cam = Go("Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>().orthographic = true;
        if (scene.buildIndex == 0)
        {
            GameObject popups = Go("PopupViewManager", null, false);
            popups.AddComponent<PopupViewManager>().prefabs.AddRange(windows);
            popups.SetActive(true);
            Go("Provider").AddComponent<Provider>();
        }
        if (Scenes.TryGetValue(scene.buildIndex, out Action build))
            build();
    }

    /// <summary>Starts the game as the given device and runs frames until the lobby is shown.</summary>
    protected void StartGame(string device = MainDevice)
    {
        PlayerPrefs.SetString("deviceId", device);
        SceneManager.LoadScene(0);
        Assert.True(Until(() => SceneManager.GetActiveScene().buildIndex == 1), "the lobby is reached");
        EngineHost.RunFrames(2);
    }

    protected static bool Until(Func<bool> condition, float seconds = 10)
    {
        return EngineHost.RunUntil(condition, seconds);
    }

    /// <summary>Registers a window prefab; build fills the inactive root.</summary>
    protected void Window(WindowType type, Action<GameObject> build)
    {
        windows.RemoveAll(w => w.type == type);
        GameObject root = Go(type.ToString(), null, false);
        build(root);
        windows.Add(new PopupPrefab { type = type, prefab = EngineHost.MakePrefab(root) });
    }

    /// <summary>A message window: its first message shows in a Text.</summary>
    protected static void MessageWindow(GameObject root)
    {
        Set(root.AddComponent<SitDownErrorPopUp>(), "message", Add<Text>("message", root.transform));
    }

    /// <summary>The text of the open window of that type, or null.</summary>
    protected static string WindowText(WindowType type)
    {
        GameObject open = GameObject.Find(type + "(Clone)") ?? GameObject.Find(type.ToString());
        return open == null ? null : open.GetComponentInChildren<Text>(true).text;
    }

    protected static bool IsOpen(WindowType type)
    {
        return Singleton<PopupViewManager>.Instance.ContainPopup(type);
    }

    public static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (!active) go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static T Add<T>(string name, Transform parent) where T : Component
    {
        return Go(name, parent).AddComponent<T>();
    }

    /// <summary>An object that is clicked through its tk2dUIItem, with the script T on it.</summary>
    public static T Button<T>(string name, Transform parent) where T : Component
    {
        GameObject go = Go(name, parent);
        go.AddComponent<tk2dUIItem>();
        return go.AddComponent<T>();
    }

    public static void Click(Component c)
    {
        c.GetComponent<tk2dUIItem>().SimulateClick();
    }

    /// <summary>Sets a field, private or inherited, as the inspector does.</summary>
    public static void Set(object target, string field, object value)
    {
        Field(target, field).SetValue(target, value);
    }

    public static T Get<T>(object target, string field)
    {
        return (T)Field(target, field).GetValue(target);
    }

    private static FieldInfo Field(object target, string field)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null) return f;
        }
        throw new ArgumentException("no field " + field + " on " + target.GetType());
    }

    protected static PlayerHolder Player
    {
        get { return Singleton<PlayerHolder>.Instance; }
    }
}
