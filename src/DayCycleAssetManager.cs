using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the world parts that change between day and night.
/// </summary>
public class DayCycleAssetManager : Singleton<DayCycleAssetManager>
{
    public List<WorldPart> m_WorldPartList = new List<WorldPart>();
}
