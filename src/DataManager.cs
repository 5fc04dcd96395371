/*
 * Awake fills the five asset fields with Resources.Load after the singleton's own Awake has run.
 * Each asset is loaded by a path equal to its type's name. An asset that is not found under
 * Resources leaves its field null.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's data assets, loaded from Resources when the manager wakes.
/// </summary>
public class DataManager : Singleton<DataManager>
{
    /// <summary>
    /// Pairs a distance to achieve with two lists of ints, and is serializable so it can be edited
    /// in the inspector.
    /// </summary>
    [System.Serializable]
    public class StageDifficulty
    {
        public float m_DistanceToAchieve;
        public List<int> m_AvailableWorldPart = new List<int>();
        public List<int> m_RandomSegment = new List<int>();
    }

    /// <summary>
    /// These three test settings are static, so every instance shares them, and this class never
    /// sets them.
    /// </summary>
    public static bool InTestMode = false;
    public static bool TestStage = false;
    public static int StageTest = 0;

    public ToyBoxData ToyBoxData;
    public PatternData PatternData;
    public StageData StageData;
    public StageDataNight StageDataNight;
    public WorldPartTesterData WorldPartTesterData;

    public override void Awake()
    {
        base.Awake();
        ToyBoxData = Resources.Load<ToyBoxData>("ToyBoxData");
        PatternData = Resources.Load<PatternData>("PatternData");
        StageData = Resources.Load<StageData>("StageData");
        StageDataNight = Resources.Load<StageDataNight>("StageDataNight");
        WorldPartTesterData = Resources.Load<WorldPartTesterData>("WorldPartTesterData");
    }
}
