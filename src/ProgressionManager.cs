using UnityEngine;

/// <summary>
/// The level being played (0 day, 1 night) and each level's best distance.
/// </summary>
public class ProgressionManager : Singleton<ProgressionManager>
{
    public class LevelInfo
    {
        public int m_BestDistance;
    }

    public int m_CurrentLevel = 0;

    public LevelInfo GetLevelInfo(int i_Level) { throw new System.NotImplementedException(); }
}
