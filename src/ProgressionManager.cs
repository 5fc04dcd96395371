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

    private readonly LevelInfo[] m_Levels = { new LevelInfo(), new LevelInfo() };

    public LevelInfo GetLevelInfo(int i_Level)
    {
        return m_Levels[i_Level];
    }
}
