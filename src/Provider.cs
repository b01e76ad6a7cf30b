using UnityEngine;

/// <summary>
/// The StartGame scene's object. It keeps itself across scenes and creates the managers that the
/// scripts reach through Provider.Instance. When the StartGame scene is loaded again (reload,
/// logout), the scene's new Provider hands over to the kept one, which runs the start again.
/// </summary>
public class Provider : MonoBehaviour
{
    public static Provider Instance { get; private set; }

    public EventManager EventManager { get; private set; }
    public Helper Helper { get; private set; }
    public ConnectionManager ConnectionManager { get; private set; }
    public ApplicationManager ApplicationManager { get; private set; }
    public InAppManager InAppManager { get; private set; }
    public AntiSpamManager AntiSpamManager { get; private set; }
    public FacebookPost FacebookPost { get; private set; }

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            Instance.ApplicationManager.StartApplication();
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        EventManager = new EventManager();
        Helper = new Helper();
        ConnectionManager = gameObject.AddComponent<ConnectionManager>();
        ApplicationManager = gameObject.AddComponent<ApplicationManager>();
        InAppManager = gameObject.AddComponent<InAppManager>();
        AntiSpamManager = gameObject.AddComponent<AntiSpamManager>();
        FacebookPost = gameObject.AddComponent<FacebookPost>();
    }
}
