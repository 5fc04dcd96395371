using UnityEngine;

/// <summary>
/// Base of every manager: one instance per type, reached through Instance. Asking for the instance
/// before one exists creates it on a new object; Exists() asks without creating.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>Set by a subclass before base.Awake to keep its object across scene loads.</summary>
    public static bool m_DontDestroyOnLoad = false;

    private static T s_Instance;

    public static T Instance
    {
        get
        {
            if (s_Instance == null)
            {
                new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return s_Instance;
        }
    }

    public static bool Exists()
    {
        return s_Instance != null;
    }

    public virtual void Awake()
    {
        if (s_Instance != null && s_Instance != this)
        {
            Destroy(this);
            return;
        }
        s_Instance = this as T;
        if (m_DontDestroyOnLoad)
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    public virtual void OnDestroy()
    {
        if (s_Instance == this)
        {
            s_Instance = null;
        }
    }
}
