using UnityEngine;

/// <summary>
/// A reference to an asset kept under Resources, loaded on demand.
/// </summary>
public class ResourcesAsset : ScriptableObject
{
    public string m_Path;

    public T Load<T>() where T : Object
    {
        throw new System.NotImplementedException();
    }
}
