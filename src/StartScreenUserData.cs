using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lobby's start screen greeting: the player's name in capitals.
/// </summary>
public class StartScreenUserData : MonoBehaviour
{
    public static StartScreenUserData Instance;
    public Text userName;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        userName.text = Singleton<PlayerHolder>.Instance.userInfo.userName.ToUpper();
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
