using UnityEngine;

/// <summary>
/// A reference to an asset kept under Resources, by its name, loaded on demand.
/// </summary>
public class ResourcesAsset : ScriptableObject
{
    public T Load<T>() where T : Object
    {
        return Resources.Load<T>(name);
    }
}
