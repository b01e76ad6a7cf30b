using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Opens the popup windows from their prefabs (assigned in the StartGame scene; the manager keeps
/// itself across scenes) and keeps them on a stack: opening a window hides the ones below it,
/// except that a loader covers without hiding. The windows belong to the scene they open in and go with it.
/// </summary>
public class PopupViewManager : Singleton<PopupViewManager>
{
    public List<PopupPrefab> prefabs = new List<PopupPrefab>();

    /// <summary>The tab that the profile window opens on.</summary>
    [HideInInspector]
    public ProfilePage profilePage;

    private readonly List<NotPopUp> stack = new List<NotPopUp>();
    /// <summary>A level-up reached in a room, shown when the lobby is back; 0 for none.</summary>
    private int savedLevel;

    protected override void Awake()
    {
        if (instance != null && instance != this)
        {
            // The StartGame scene loaded anew: the kept manager stays.
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDestroy()
    {
        if (instance == this)
            SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    public GameObject OpenPopup(WindowType type)
    {
        return OpenPopup(type, WindowState.Null);
    }

    /// <summary>
    /// Opens the window of this type on top and calls InitMessage(state, msg) on its IPopUpMsg
    /// components. An absent prefab is logged and gives null.
    /// </summary>
    public GameObject OpenPopup(WindowType type, WindowState state, params string[] msg)
    {
        PopupPrefab entry = prefabs.Find(p => p.type == type && p.prefab != null);
        if (entry == null)
        {
            Debug.LogError("PopupViewManager: no window prefab for " + type);
            return null;
        }
        GameObject window = Instantiate(entry.prefab);
        window.name = type.ToString();
        if (!IsLoader(type))
        {
            Prune();
            foreach (NotPopUp below in stack)
                below.window.SetActive(false);
        }
        stack.Add(new NotPopUp(type, window));
        foreach (IPopUpMsg component in window.GetComponentsInChildren<IPopUpMsg>())
        {
            component.InitMessage(state, msg);
        }
        return window;
    }

    /// <summary>Destroys the top window and shows the one below.</summary>
    public void ClosePopup()
    {
        NotPopUp top = Top();
        if (top != null)
            Remove(top);
    }

    /// <summary>Destroys the window of this type (the newest one) wherever it stands.</summary>
    public void RemovePopupFromStackFromType(WindowType type)
    {
        Prune();
        NotPopUp entry = stack.FindLast(p => p.name == type);
        if (entry != null)
            Remove(entry);
    }

    public bool ContainPopup(WindowType type)
    {
        Prune();
        return stack.Exists(p => p.name == type);
    }

    /// <summary>Shows (true) or hides (false) the request loader.</summary>
    public void OpenRequestLoader(bool show)
    {
        SetLoader(WindowType.RequestLoader, show);
    }

    /// <summary>Opens a loader of this type once (its text as message), or removes it.</summary>
    public void SetLoader(WindowType type, bool show, params string[] msg)
    {
        if (!show)
            RemovePopupFromStackFromType(type);
        else if (!ContainPopup(type))
            OpenPopup(type, WindowState.Null, msg);
    }

    /// <summary>
    /// Shows the LevelUp window with the new level, at once outside a room and otherwise when the
    /// lobby is back.
    /// </summary>
    public void SaveLevelUp(int level)
    {
        savedLevel = level;
        if (Provider.Instance == null || Provider.Instance.ApplicationManager.state != ApplicationState.Room)
            ShowSavedLevelUp();
    }

    /// <summary>
    /// Replaces the open Sit&amp;Go winner window by the next queued winner of PlayerHolder, if any:
    /// message (place, name, amount, photo).
    /// </summary>
    public void OpenNextWinner()
    {
        RemovePopupFromStackFromType(WindowType.SNGWinner);
        PlayerHolder holder = Singleton<PlayerHolder>.Instance;
        if (holder.WinnerCount > 0)
        {
            SitNGoWinner winner = holder.GetSNGWinner();
            OpenPopup(WindowType.SNGWinner, WindowState.Null, winner.place.ToString(), winner.name, winner.amount, winner.photo);
        }
    }

    private void ShowSavedLevelUp()
    {
        if (savedLevel > 0)
        {
            string level = savedLevel.ToString();
            savedLevel = 0;
            OpenPopup(WindowType.LevelUp, WindowState.Null, level);
        }
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Prune();
        if (scene.buildIndex == 1)
            ShowSavedLevelUp();
    }

    private static bool IsLoader(WindowType type)
    {
        return type == WindowType.RequestLoader || type == WindowType.Loader || type == WindowType.SimpleLoader;
    }

    private NotPopUp Top()
    {
        Prune();
        return stack.Count > 0 ? stack[stack.Count - 1] : null;
    }

    /// <summary>Destroys the window; if it was the top, shows the new top (and what a loader covers).</summary>
    private void Remove(NotPopUp entry)
    {
        bool wasTop = stack.IndexOf(entry) == stack.Count - 1;
        stack.Remove(entry);
        Destroy(entry.window);
        Prune();
        for (int i = stack.Count - 1; wasTop && i >= 0; i--)
        {
            stack[i].window.SetActive(true);
            if (!IsLoader(stack[i].name))
                break;
        }
    }

    /// <summary>Drops the windows that went with their scene.</summary>
    private void Prune()
    {
        stack.RemoveAll(p => p.window == null);
    }

    /// <summary>Destroys every open window (RootCanvasManager's reset).</summary>
    public void CloseAll()
    {
        Prune();
        foreach (NotPopUp entry in stack)
            Destroy(entry.window);
        stack.Clear();
    }
}
