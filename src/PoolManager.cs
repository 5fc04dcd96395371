using UnityEngine;

/// <summary>
/// Hands out pooled objects by name and takes them back.
/// </summary>
public class PoolManager : Singleton<PoolManager>
{
    public GameObject GetObjectForType(string i_Name, bool i_OnlyPooled = true) { throw new System.NotImplementedException(); }
    public bool IsObjectInPool(string i_Name) { throw new System.NotImplementedException(); }
    public void PoolObject(GameObject i_Object) { throw new System.NotImplementedException(); }
}
