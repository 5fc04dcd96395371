/*
 * Holds one player's saved progress: identity fields, scalar records and int-keyed dictionaries
 * for badges, monkeys, vehicles, powerups and tutorials. Merge folds another profile into this
 * one, mostly keeping the better value per field, and pushes the results into the progression,
 * challenge, item, tutorial and badge managers. It then saves everything. ReadBinary and
 * WriteBinary define the save format as a fixed field order, which PhotonManager also uploads and
 * downloads after Base64 encoding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using DravatroSerialization;
using DaltaZo;

[System.Serializable]
public class Profile : IDravatroSerializable {


    /// <summary>
    /// Values under the same key are combined by BadgeManager.MergeBadge during Merge.
    /// </summary>
    public Dictionary<int, float> m_BadgeInfo;
    public Dictionary<int, int> m_MonkeyInfo;
    public Dictionary<int, int> m_VehiculeInfo;
    public Dictionary<int, int> m_PowerupInfo;
	public Dictionary<int, bool> m_TutorialInfo;

    public string m_Name = string.Empty;
    public string m_Password = string.Empty;
    public string m_UserToken = string.Empty;


    public int m_IconId = 0;
    public bool m_VideoUnlocked = false;
    public float m_BestDistanceDay = 0;
    public float m_BestDistanceNight = 0;
    public int m_SaveMe = 0;
    public int m_Coins = 0;
    /// <summary>
    /// Starts at 1; Merge leaves it unchanged.
    /// </summary>
    public int m_Multiplier = 1;
    public int m_CurrentChallenge = 0;
    public float m_CurrentValue = 0;
    public int m_CurrentVehicule = 0;
    public bool m_Remember = false;

    /// <summary>
    /// Starts with empty dictionaries so Merge and WriteBinary can iterate them on a fresh profile.
    /// </summary>
    public Profile()
    {
        m_BadgeInfo = new Dictionary<int, float>();
        m_MonkeyInfo = new Dictionary<int, int>();
        m_VehiculeInfo = new Dictionary<int, int>();
        m_PowerupInfo = new Dictionary<int, int>();
		m_TutorialInfo = new Dictionary<int, bool>();
    }

    public void Merge(Profile newProfile)
    {
        // The icon is always taken from the incoming profile.
        m_IconId = newProfile.m_IconId;

        // A guest's coins are summed, so 50 and 30 give 80. A signed-in player keeps the larger,
        // 50.
        if (Singleton<PhotonManager>.Instance.IsGuest)
        {
            m_Coins += newProfile.m_Coins;
        }
        else
        {
            m_Coins = Mathf.Max(m_Coins, newProfile.m_Coins);
        }

        // Best distances keep the larger value and are copied to the level info as int, so 123.9
        // becomes 123.
        m_BestDistanceDay = m_BestDistanceDay > newProfile.m_BestDistanceDay ? m_BestDistanceDay : newProfile.m_BestDistanceDay;
        Singleton<ProgressionManager>.Instance.GetLevelInfo((int)LevelID.Day).m_BestDistance = (int)m_BestDistanceDay;
        m_BestDistanceNight = m_BestDistanceNight > newProfile.m_BestDistanceNight ? m_BestDistanceNight : newProfile.m_BestDistanceNight;
        Singleton<ProgressionManager>.Instance.GetLevelInfo((int)LevelID.Night).m_BestDistance = (int)m_BestDistanceNight;
        m_SaveMe = m_SaveMe > newProfile.m_SaveMe ? m_SaveMe : newProfile.m_SaveMe;

        // Video access is kept if either profile has it.
        m_VideoUnlocked = m_VideoUnlocked? true : newProfile.m_VideoUnlocked;

        // Challenge index and value are maxed separately, so (2, 10) and (3, 5) give (3, 10).
        // ChallengesManager then moves to that point.
        m_CurrentChallenge = m_CurrentChallenge > newProfile.m_CurrentChallenge? m_CurrentChallenge : newProfile.m_CurrentChallenge;
        m_CurrentValue = m_CurrentValue > newProfile.m_CurrentValue? m_CurrentValue : newProfile.m_CurrentValue;
        Singleton<ChallengesManager>.Instance.GoToChallenge(m_CurrentChallenge, m_CurrentValue);

        // Each item manager combines its own levels from the two dictionaries.
        // PowerupManager.TakeBestProfile shows the rule: old values first, higher new values win.
        Singleton<MonkeyManager>.Instance.TakeBestProfile(m_MonkeyInfo, newProfile.m_MonkeyInfo);
        Singleton<VehiculeManager>.Instance.TakeBestProfile(m_VehiculeInfo, newProfile.m_VehiculeInfo);
        Singleton<PowerupManager>.Instance.TakeBestProfile(m_PowerupInfo, newProfile.m_PowerupInfo);

        if ( newProfile.m_CurrentVehicule > m_CurrentVehicule)
        {
            m_CurrentVehicule = newProfile.m_CurrentVehicule;
        }

		// The two toy box tutorials are marked done on every merge. The flags are then ORed, so a
		// tutorial done in either profile stays done.
		Singleton<TutorialManager>.Instance.SetTutorialDone(TutorialId.ToyBoxBuy);
		Singleton<TutorialManager>.Instance.SetTutorialDone(TutorialId.ToyBoxEnter);
		foreach (var item in newProfile.m_TutorialInfo)
		{
			if (m_TutorialInfo.ContainsKey(item.Key))
			{
				m_TutorialInfo[item.Key] = m_TutorialInfo[item.Key] || item.Value;
			}
			else
			{
				m_TutorialInfo.Add(item.Key, item.Value);
			}
		}

        


        // Badges present in both profiles go through MergeBadge; badges only in the new one are
        // copied as they are.
        foreach (var item in newProfile.m_BadgeInfo)
        {
            if (m_BadgeInfo.ContainsKey(item.Key))
            {
                m_BadgeInfo[item.Key] = Singleton<BadgeManager>.Instance.MergeBadge(item.Key, m_BadgeInfo[item.Key], item.Value);
            }
            else
            {
                m_BadgeInfo.Add(item.Key, item.Value);
            }
        }

        // The merged badges are reloaded and sent, all data is saved, and the profile window
        // refreshes if it exists.
        Singleton<BadgeManager>.Instance.LoadProfile(m_BadgeInfo);
        Singleton<BadgeManager>.Instance.SendBadgeToServer();
        Singleton<SaveGameManager>.Instance.SaveAllData();

        ProfileWindow profile = Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.GetWindow(WindowID.ID.ProfileWindow) as ProfileWindow;
        if(profile != null)
           profile.initInfo();

    }

    #region Save/Load

    /// <summary>
    /// Reads fields in exactly the order WriteBinary writes them. Moving, adding or removing a
    /// field in only one of the two misreads every later field of existing saves.
    /// </summary>
    public IDravatroSerializable ReadBinary(System.IO.BinaryReader aInput)
    {
        DravatroSerializer<string>.Read(aInput, ref m_Name);
        DravatroSerializer<string>.Read(aInput, ref m_Password);
        DravatroSerializer<string>.Read(aInput, ref m_UserToken);
        DravatroSerializer<int>.Read(aInput, ref m_IconId);
        DravatroSerializer<bool>.Read(aInput, ref m_VideoUnlocked);
        DravatroSerializer<Dictionary<int, float>, int, float>.Read(aInput, ref m_BadgeInfo);
        DravatroSerializer<Dictionary<int, int>, int, int>.Read(aInput, ref m_MonkeyInfo);
        DravatroSerializer<Dictionary<int, int>, int, int>.Read(aInput, ref m_VehiculeInfo);
        DravatroSerializer<Dictionary<int, int>, int, int>.Read(aInput, ref m_PowerupInfo);
		DravatroSerializer<Dictionary<int, bool>, int, bool>.Read(aInput, ref m_TutorialInfo);
        DravatroSerializer<float>.Read(aInput, ref m_BestDistanceDay);
        DravatroSerializer<float>.Read(aInput, ref m_BestDistanceNight);
        DravatroSerializer<int>.Read(aInput, ref m_SaveMe);
        DravatroSerializer<int>.Read(aInput, ref m_Coins);
        DravatroSerializer<int>.Read(aInput, ref m_Multiplier);

        DravatroSerializer<bool>.Read(aInput, ref m_Remember);

        DravatroSerializer<int>.Read(aInput, ref m_CurrentChallenge);
        DravatroSerializer<float>.Read(aInput, ref m_CurrentValue);

        DravatroSerializer<int>.Read(aInput, ref m_CurrentVehicule);


        return this;
    }
    /// <summary>
    /// This write order is the save format and must mirror ReadBinary field for field.
    /// </summary>
    public void WriteBinary(System.IO.BinaryWriter aOutput)
    {
        DravatroSerializer<string>.Write(aOutput, m_Name);
        // The password is kept only to sign in again on the next start, as the player asked.
        DravatroSerializer<string>.Write(aOutput, m_Remember ? m_Password : string.Empty);
        DravatroSerializer<string>.Write(aOutput, m_UserToken);
        DravatroSerializer<int>.Write(aOutput, m_IconId);
        DravatroSerializer<bool>.Write(aOutput, m_VideoUnlocked);
        DravatroSerializer<Dictionary<int, float>, int, float>.Write(aOutput, m_BadgeInfo);
        DravatroSerializer<Dictionary<int, int>, int, int>.Write(aOutput, m_MonkeyInfo);
        DravatroSerializer<Dictionary<int, int>, int, int>.Write(aOutput, m_VehiculeInfo);
        DravatroSerializer<Dictionary<int, int>, int, int>.Write(aOutput, m_PowerupInfo);
		DravatroSerializer<Dictionary<int, bool>, int, bool>.Write(aOutput, m_TutorialInfo);
        DravatroSerializer<float>.Write(aOutput, m_BestDistanceDay);
        DravatroSerializer<float>.Write(aOutput, m_BestDistanceNight);
        DravatroSerializer<int>.Write(aOutput, m_SaveMe);
        DravatroSerializer<int>.Write(aOutput, m_Coins);
        DravatroSerializer<int>.Write(aOutput, m_Multiplier);

        DravatroSerializer<bool>.Write(aOutput, m_Remember);
        DravatroSerializer<int>.Write(aOutput, m_CurrentChallenge);
        DravatroSerializer<float>.Write(aOutput, m_CurrentValue);
        DravatroSerializer<int>.Write(aOutput, m_CurrentVehicule);
    }
    #endregion
}
