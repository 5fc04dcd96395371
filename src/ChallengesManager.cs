using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The challenges, one active at a time, advanced by what the player does.
/// </summary>
public class ChallengesManager : Singleton<ChallengesManager>
{
    public enum ChallengesType
    {
        TravelDistance,
        CoinCollected,
        JumpHeight,
        BackflipTimes,
        LandObstacle_Log,
        LandObstacle_Rock,
        LandCabin,
        LandPlatform,
        TravelPlatform,
        Ramp_Launch,
        SlideThrough_Cabin,
    }

    [System.Serializable]
    public class Challenge
    {
        public int m_CoinReward;

        public float ProgressPercent
        {
            get { throw new System.NotImplementedException(); }
        }

        public void CollectReward() { throw new System.NotImplementedException(); }
        public string GetName() { throw new System.NotImplementedException(); }
    }

    public List<Challenge> m_ActiveChallenges = new List<Challenge>();
    public Challenge m_LastChallengesComplete;

    public void SetChallenges(ChallengesType i_Type, int i_Value) { throw new System.NotImplementedException(); }
    public void ResetChallenges() { throw new System.NotImplementedException(); }
    public void RewardCollected(Challenge i_Challenge, bool i_Collected) { throw new System.NotImplementedException(); }
    public void GoToChallenge(int i_Challenge, float i_Value) { throw new System.NotImplementedException(); }
}
