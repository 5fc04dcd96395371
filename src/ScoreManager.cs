using UnityEngine;

/// <summary>
/// The run's score: the points each action gives, told to the HUD through OnScore.
/// </summary>
public class ScoreManager : Singleton<ScoreManager>
{
    public enum ScoreType
    {
        None,
        Distance,
        Interval,
        NewRecord,
        Coin,
        PerMonkeyCollect,
        BackflipMonkey,
        Landing,
        RampLaunch,
        Bounce,
        Powerup,
    }

    public delegate void OnScoreEvent(ScoreType i_Type, string i_Label, int i_Score, bool i_ShowInHUD);
    public OnScoreEvent OnScore;

    public int mCurrentScore = 0;
    public float m_DistanceInterval = 100f;

    public void StartLevel() { throw new System.NotImplementedException(); }
    public void IntervalReached() { throw new System.NotImplementedException(); }
    public void NewRecord() { throw new System.NotImplementedException(); }
    public void CollectCoin() { throw new System.NotImplementedException(); }
    public void CollectMonkey() { throw new System.NotImplementedException(); }
    public void Landing(int i_JumpDistance, int i_Backflips, int i_Monkeys, bool i_IsHigh, bool i_IsCombo) { throw new System.NotImplementedException(); }
    public void RampLaunch() { throw new System.NotImplementedException(); }
    public void BounceObject() { throw new System.NotImplementedException(); }
}
