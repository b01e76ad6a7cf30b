using UnityEngine;

/// <summary>
/// One instance per type: the object that woke last (a hidden window's too), else the scene's
/// active one, else one made on a new GameObject that is kept across scenes (managers reached
/// before any scene holds them, such as PlayerHolder). Subclasses with an Awake override it and
/// call the base.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance;

    public static T Instance
    {
        get
        {
            // A destroyed object compares equal to null, so a scene change finds the new scene's one.
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    GameObject holder = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(holder);
                    instance = holder.AddComponent<T>();
                }
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        instance = this as T;
    }
}
