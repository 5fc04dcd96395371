/// <summary>
/// The levels, by the number ProgressionManager.m_CurrentLevel holds: 0 is day, 1 is night.
/// </summary>
public enum LevelID
{
    Day = 0,
    Night = 1,
}
