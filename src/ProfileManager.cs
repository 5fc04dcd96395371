using System.Collections.Generic;
using System.IO;
using DravatroSerialization;
using UnityEngine;

/// <summary>
/// The players' profiles, kept in the save under this class's name: the list, and which one is current.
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
    }

    public void SaveGame(BinaryWriter i_Writer)
    {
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
        m_CurrentIndex = i_Index;
        Singleton<SaveGameManager>.Instance.SaveAllData();
    }

    /// <summary>Starts the current profile over.</summary>
    public void ResetData()
    {
        m_Profiles[m_CurrentIndex] = new Profile();
    }

    public void MergeProfile(Profile i_Profile)
    {
        CurrentProfile.Merge(i_Profile);
    }

    public bool HtmlSwitchUser(string i_Token, string i_Name)
    {
        throw new System.NotImplementedException();
    }
}
