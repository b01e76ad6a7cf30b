using UnityEngine;

/// <summary>
/// Instance of a scene's own controller: set in Awake by the scene's object and null when the scene
/// has none (it is never created on demand). Subclasses that need Awake or OnDestroy override them
/// and call the base.
/// </summary>
public class SingletonCustom<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get { return instance; }
    }

    protected virtual void Awake()
    {
        instance = this as T;
    }

    protected virtual void OnDestroy()
    {
        if (ReferenceEquals(instance, this))
        {
            instance = null;
        }
    }
}
