using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out pooled objects by name and takes them back, kept across scene loads. The names in m_Entries
/// are the pool's own, made ahead of time; others are made on demand when the caller allows it. Handing
/// out calls PoolOnStart on the object and its children, taking back calls PoolOnDestroy.
/// </summary>
public class PoolManager : Singleton<PoolManager>
{
    [System.Serializable]
    public class PoolEntry
    {
        public string m_Name;
        public int m_Count = 1;
    }

    public List<PoolEntry> m_Entries = new List<PoolEntry>();

    private readonly Dictionary<string, GameObject> m_Prefabs = new Dictionary<string, GameObject>();
    private readonly Dictionary<string, List<GameObject>> m_Pooled = new Dictionary<string, List<GameObject>>();

    public override void Awake()
    {
        m_DontDestroyOnLoad = true;
        base.Awake();

        foreach (PoolEntry entry in m_Entries)
        {
            m_Pooled[entry.m_Name] = new List<GameObject>();
            for (int i = 0; i < entry.m_Count; i++)
            {
                Park(Create(entry.m_Name));
            }
        }
    }

    /// <summary>
    /// An object of that name from the pool. When none is waiting, a new one is made if the name is the
    /// pool's own or i_OnlyPooled is false; otherwise there is none.
    /// </summary>
    public GameObject GetObjectForType(string i_Name, bool i_OnlyPooled = true)
    {
        GameObject obj;
        List<GameObject> pooled;
        if (m_Pooled.TryGetValue(i_Name, out pooled) && pooled.Count > 0)
        {
            obj = pooled[pooled.Count - 1];
            pooled.RemoveAt(pooled.Count - 1);
        }
        else if (!i_OnlyPooled || m_Pooled.ContainsKey(i_Name))
        {
            obj = Create(i_Name);
        }
        else
        {
            return null;
        }

        obj.transform.SetParent(null, false);
        obj.SetActive(true);
        obj.BroadcastMessage("PoolOnStart");
        return obj;
    }

    public bool IsObjectInPool(string i_Name)
    {
        return m_Pooled.ContainsKey(i_Name);
    }

    public void PoolObject(GameObject i_Object)
    {
        i_Object.BroadcastMessage("PoolOnDestroy");
        Park(i_Object);
    }

    private void Park(GameObject i_Object)
    {
        i_Object.SetActive(false);
        i_Object.transform.SetParent(transform, false);
        List<GameObject> pooled;
        if (!m_Pooled.TryGetValue(i_Object.name, out pooled))
        {
            pooled = new List<GameObject>();
            m_Pooled[i_Object.name] = pooled;
        }
        pooled.Add(i_Object);
    }

    private GameObject Create(string i_Name)
    {
        GameObject prefab;
        if (!m_Prefabs.TryGetValue(i_Name, out prefab))
        {
            prefab = Resources.Load<GameObject>(i_Name);
            m_Prefabs[i_Name] = prefab;
        }
        GameObject obj = Instantiate(prefab);
        obj.name = i_Name;
        return obj;
    }
}
