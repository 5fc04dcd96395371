using System.Collections.Generic;
using DaltaZo;
using DRAVATRO_LayerWindow;
using UnityEngine;

/// <summary>
/// The challenges, taken one after the other from the list: the active one advances with what the player
/// does, and when it completes, ChallengeNotificationPopup says so. Its reward is paid once collected,
/// which moves on to the next. Which challenge is active, and how far, are kept in the profile.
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
        [Enum(typeof(LocID))]
        public string m_Name;
        [Enum(typeof(LocID))]
        public string m_Description;
        public ChallengesType m_Type;
        public float m_Goal = 1f;
        /// <summary>Each report adds to the progress; otherwise the best report counts.</summary>
        public bool m_Incremental;
        /// <summary>The progress starts again with each run until the challenge is complete.</summary>
        public bool m_SingleRun;
        public int m_CoinReward;

        [HideInInspector]
        public float m_Value;
        [HideInInspector]
        public bool m_Rewarded;

        public float ProgressPercent
        {
            get { return Mathf.Clamp01(m_Value / m_Goal); }
        }

        public void CollectReward()
        {
            m_Rewarded = true;
        }

        public string GetName()
        {
            return Singleton<LocalizationManager>.Instance.GetString(m_Name);
        }

        public string GetDescription()
        {
            return Singleton<LocalizationManager>.Instance.GetString(m_Description).Replace("{0}", m_Goal.ToString());
        }
    }

    public List<Challenge> m_Challenges = new List<Challenge>();
    public List<Challenge> m_ActiveChallenges = new List<Challenge>();
    public Challenge m_LastChallengesComplete;

    private int m_CurrentChallenge = 0;

    /// <summary>Makes challenge i_Challenge active with i_Value of progress; past the list's end, none is.</summary>
    public void GoToChallenge(int i_Challenge, float i_Value)
    {
        m_CurrentChallenge = i_Challenge;
        m_ActiveChallenges.Clear();
        if (i_Challenge < m_Challenges.Count)
        {
            Challenge challenge = m_Challenges[i_Challenge];
            challenge.m_Value = i_Value;
            challenge.m_Rewarded = false;
            m_ActiveChallenges.Add(challenge);
        }
        Save();
    }

    public void SetChallenges(ChallengesType i_Type, int i_Value)
    {
        if (m_ActiveChallenges.Count == 0)
        {
            return;
        }

        Challenge challenge = m_ActiveChallenges[0];
        if (challenge.m_Type != i_Type || challenge.ProgressPercent >= 1f)
        {
            return;
        }

        challenge.m_Value = challenge.m_Incremental ? challenge.m_Value + i_Value : Mathf.Max(challenge.m_Value, i_Value);
        Save();

        if (challenge.ProgressPercent >= 1f)
        {
            m_LastChallengesComplete = challenge;
            WindowManager.Instance.AddWindow(WindowID.ID.ChallengeNotificationPopup);
        }
    }

    /// <summary>At each run's start, single-run progress that did not complete starts again.</summary>
    public void ResetChallenges()
    {
        foreach (Challenge challenge in m_ActiveChallenges)
        {
            if (challenge.m_SingleRun && challenge.ProgressPercent < 1f)
            {
                challenge.m_Value = 0f;
            }
        }
        Save();
    }

    /// <summary>The reward of i_Challenge has been paid: the next challenge becomes active.</summary>
    public void RewardCollected(Challenge i_Challenge, bool i_Collected)
    {
        if (m_ActiveChallenges.Contains(i_Challenge))
        {
            GoToChallenge(m_CurrentChallenge + 1, 0f);
        }
    }

    private void Save()
    {
        if (!ProfileManager.Exists())
        {
            return;
        }
        Profile profile = ProfileManager.Instance.CurrentProfile;
        profile.m_CurrentChallenge = m_CurrentChallenge;
        profile.m_CurrentValue = m_ActiveChallenges.Count > 0 ? m_ActiveChallenges[0].m_Value : 0f;
    }
}
