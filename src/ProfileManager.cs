using System.Collections.Generic;
using System.IO;
using DravatroSerialization;
using UnityEngine;

/// <summary>
/// The players' profiles, kept in the save under this class's name: the list, and which one is current.
/// The managers that keep a part of the current profile are loaded from it, and write back to it before a save.
/// </summary>
public class ProfileManager : Singleton<ProfileManager>
{
    [System.Serializable]
    public class IconInfo
    {
        public Sprite m_Icon;
    }

    public IconInfo[] m_Icons = new IconInfo[0];

    private List<Profile> m_Profiles = new List<Profile>();
    private int m_CurrentIndex = 0;

    public Profile CurrentProfile
    {
        get { return m_Profiles[m_CurrentIndex]; }
    }

    public override void Awake()
    {
        base.Awake();
        Singleton<SaveGameManager>.Instance.Register(GetType().ToString(), LoadGame, SaveGame, ResetAll);
    }

    private void ResetAll()
    {
        m_Profiles = new List<Profile>();
        m_Profiles.Add(new Profile());
        m_CurrentIndex = 0;
        LoadManagers();
    }

    private void LoadManagers()
    {
        Profile profile = CurrentProfile;
        Singleton<MonkeyManager>.Instance.Reset();
        Singleton<MonkeyManager>.Instance.LoadProfile(profile.m_MonkeyInfo);
        Singleton<VehiculeManager>.Instance.Reset();
        Singleton<VehiculeManager>.Instance.LoadProfile(profile.m_VehiculeInfo);
        Singleton<PowerupManager>.Instance.Reset();
        Singleton<PowerupManager>.Instance.LoadProfile(profile.m_PowerupInfo);
        Singleton<TutorialManager>.Instance.LoadProfile(profile.m_TutorialInfo);
        Singleton<BadgeManager>.Instance.LoadProfile(profile.m_BadgeInfo);
        Singleton<ProgressionManager>.Instance.GetLevelInfo((int)LevelID.Day).m_BestDistance = (int)profile.m_BestDistanceDay;
        Singleton<ProgressionManager>.Instance.GetLevelInfo((int)LevelID.Night).m_BestDistance = (int)profile.m_BestDistanceNight;
        Singleton<ChallengesManager>.Instance.GoToChallenge(profile.m_CurrentChallenge, profile.m_CurrentValue);
    }

    private void SaveManagers()
    {
        Profile profile = CurrentProfile;
        profile.m_MonkeyInfo = Singleton<MonkeyManager>.Instance.SaveProfile();
        profile.m_VehiculeInfo = Singleton<VehiculeManager>.Instance.SaveProfile();
        profile.m_PowerupInfo = Singleton<PowerupManager>.Instance.SaveProfile();
        profile.m_TutorialInfo = Singleton<TutorialManager>.Instance.SaveProfile();
        profile.m_BadgeInfo = Singleton<BadgeManager>.Instance.SaveProfile();
    }

    public void LoadGame(BinaryReader i_Reader)
    {
        int count = i_Reader.ReadInt32();
        m_CurrentIndex = i_Reader.ReadInt32();
        m_Profiles = new List<Profile>();
        for (int i = 0; i < count; i++)
        {
            Profile profile;
            DravatroSerializerClass<Profile>.Read(i_Reader, out profile);
            m_Profiles.Add(profile);
        }
        LoadManagers();
    }

    public void SaveGame(BinaryWriter i_Writer)
    {
        SaveManagers();
        i_Writer.Write(m_Profiles.Count);
        i_Writer.Write(m_CurrentIndex);
        foreach (Profile profile in m_Profiles)
        {
            DravatroSerializerClass<Profile>.Write(i_Writer, profile);
        }
    }

    /// <summary>Adds a new profile with the given icon and returns its index.</summary>
    public int CreateProfile(int i_IconIndex)
    {
        Profile profile = new Profile();
        profile.m_IconId = i_IconIndex;
        m_Profiles.Add(profile);
        return m_Profiles.Count - 1;
    }

    /// <summary>Makes the profile at i_Index the current one, and saves.</summary>
    public void SwitchProfile(int i_Index)
    {
        SaveManagers();
        m_CurrentIndex = i_Index;
        LoadManagers();
        Singleton<SaveGameManager>.Instance.SaveAllData();
    }

    /// <summary>Starts the current profile over.</summary>
    public void ResetData()
    {
        m_Profiles[m_CurrentIndex] = new Profile();
        LoadManagers();
    }

    /// <summary>Merges a profile saved elsewhere into the current one, the managers' state written back first.</summary>
    public void MergeProfile(Profile i_Profile)
    {
        SaveManagers();
        CurrentProfile.Merge(i_Profile);
    }

    /// <summary>
    /// Makes the profile of the account signed in on the web page the current one, a new profile when none
    /// has its token; returns whether it is new.
    /// </summary>
    public bool HtmlSwitchUser(string i_Token, string i_Name)
    {
        int index = m_Profiles.FindIndex(p => p.m_UserToken == i_Token);
        bool isNew = index < 0;
        if (isNew)
        {
            index = CreateProfile(0);
            m_Profiles[index].m_Name = i_Name;
            m_Profiles[index].m_UserToken = i_Token;
        }
        SwitchProfile(index);
        return isNew;
    }
}
