/*
 * Keeps a running total in mCurrentScore, which only StartLevel zeroes. Every scoring method takes
 * its points from the tunable fields below and passes them to AddScore. AddScore adds the points
 * to the total and then raises OnScore.
 */
using UnityEngine;

/// <summary>
/// The run's score. Each action adds its points and tells the HUD through OnScore, with the id of its
/// label; StartLevel starts the count again.
/// </summary>
public class ScoreManager : Singleton<ScoreManager>
{
    public enum ScoreType
    {
        None,
        Distance,
        NewRecord,
        Coin,
        PerMonkeyCollect,
        Landing,
        Backflip,
        BackflipMonkey,
        AirTime,
        Combo,
        RampLaunch,
        Bounce,
        Powerup,
    }

    /// <summary>
    /// Listeners get the points of one action, not the total. i_ShowInHUD is false for distance,
    /// coin, landing-length and bounce points.
    /// </summary>
    public delegate void OnScoreEvent(ScoreType i_Type, string i_Label, int i_Score, bool i_ShowInHUD);
    public OnScoreEvent OnScore;

    public int mCurrentScore = 0;
    public float m_DistanceInterval = 100f;

    [Header("Points")]
    public int m_IntervalPoints = 100;
    public int m_NewRecordPoints = 500;
    public int m_CoinPoints = 10;
    public int m_MonkeyPoints = 250;
    public int m_LandingPoints = 50;
    public int m_PointsPerJumpDistance = 1;
    public int[] m_BackflipPoints = { 200, 500, 1000 };
    public int m_MoreBackflipPoints = 500;
    public int m_BackflipMonkeyPoints = 100;
    public int m_HighPoints = 300;
    public int m_ComboPoints = 500;
    public int m_RampLaunchPoints = 100;
    public int m_BouncePoints = 100;

    public void StartLevel()
    {
        mCurrentScore = 0;
    }

    public void IntervalReached()
    {
        AddScore(ScoreType.Distance, LocID.id_Score_Distance, m_IntervalPoints, false);
    }

    public void NewRecord()
    {
        AddScore(ScoreType.NewRecord, LocID.id_Score_NewDistance, m_NewRecordPoints, true);
    }

    public void CollectCoin()
    {
        AddScore(ScoreType.Coin, LocID.id_Score_Coin, m_CoinPoints, false);
    }

    public void CollectMonkey()
    {
        AddScore(ScoreType.PerMonkeyCollect, LocID.id_Score_MonkeyCollect, m_MonkeyPoints, true);
    }

    /// <summary>
    /// A landing scores its jump's length; each backflip landed adds the backflip points (double and
    /// triple count more, each one after that adds m_MoreBackflipPoints), and again for each monkey
    /// carried; a high landing and a combo (high and flipped) add theirs.
    /// </summary>
    public void Landing(int i_JumpDistance, int i_Backflips, int i_Monkeys, bool i_IsHigh, bool i_IsCombo)
    {
        // A negative jump length is clamped to zero, so a landing is worth at least
        // m_LandingPoints; for example, a jump length of 40 scores 50 + 40 × 1 = 90.
        AddScore(ScoreType.Landing, LocID.id_Score_Landing, m_LandingPoints + Mathf.Max(0, i_JumpDistance) * m_PointsPerJumpDistance, false);

        if (i_Backflips > 0)
        {
            int count = Mathf.Min(i_Backflips, m_BackflipPoints.Length);
            // Counts up to the table's length index it directly; each flip past that adds
            // m_MoreBackflipPoints. For example, 2 flips give 500, and 5 flips give 1000 + 2 × 500
            // = 2000.
            int points = m_BackflipPoints[count - 1] + (i_Backflips - count) * m_MoreBackflipPoints;
            // Four or more flips all share the MoreBackflip label.
            LocID label = i_Backflips == 1 ? LocID.id_Score_Backflip : i_Backflips == 2 ? LocID.id_Score_DoubleBackflip : i_Backflips == 3 ? LocID.id_Score_TripleBackflip : LocID.id_Score_MoreBackflip;
            AddScore(ScoreType.Backflip, label, points, true);

            if (i_Monkeys > 0)
            {
                // Scales with both monkeys and flips, so 2 monkeys over 3 flips give 100 × 2 × 3 =
                // 600; with no flip, carried monkeys add nothing here.
                AddScore(ScoreType.BackflipMonkey, LocID.id_Score_BackflipAddedMonkey, m_BackflipMonkeyPoints * i_Monkeys * i_Backflips, true);
            }
        }

        if (i_IsHigh)
        {
            AddScore(ScoreType.AirTime, LocID.id_Score_AirTime, m_HighPoints, true);
        }

        if (i_IsCombo)
        {
            AddScore(ScoreType.Combo, LocID.id_Score_FlipOverGap, m_ComboPoints, true);
        }
    }

    public void RampLaunch()
    {
        AddScore(ScoreType.RampLaunch, LocID.id_Score_RampLaunch, m_RampLaunchPoints, true);
    }

    public void BounceObject()
    {
        // Uses the landing label but its own Bounce type, so listeners can tell the two apart.
        AddScore(ScoreType.Bounce, LocID.id_Score_Landing, m_BouncePoints, false);
    }

    private void AddScore(ScoreType i_Type, LocID i_Label, int i_Points, bool i_ShowInHUD)
    {
        mCurrentScore += i_Points;
        if (OnScore != null)
        {
            // The label goes out as the LocID member's name, such as "id_Score_Coin", which
            // LocalizationManager.GetString accepts as a key.
            OnScore(i_Type, i_Label.ToString(), i_Points, i_ShowInHUD);
        }
    }
}
