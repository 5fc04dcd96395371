/*
 * Holds the sound and music toggles in a save record managed through SaveGameManager. Start
 * registers the load, save and reset callbacks plus two message handlers; OnDestroy unregisters
 * the handlers. The properties read m_SaveGameInfo directly, so ResetData or LoadGame must run
 * before they are used.
 */
using System.IO;
using UnityEngine;

public class OptionsManager : Singleton<OptionsManager>
{
    /// <summary>
    /// ReadBinary reads the two flags only when the file version is at least 1; otherwise the
    /// defaults stay true. WriteBinary writes them in the same order they are read.
    /// </summary>
    public class OptionsSaveInfo : DravatroSerialization.IDravatroSerializable
    {
        public bool m_SoundsActive = true;
        public bool m_MusicActive = true;

        public OptionsSaveInfo() {}
        public void Clean() {}

        public void ResetData()
        {
            m_SoundsActive = true;
            m_MusicActive = true;
        }
        public DravatroSerialization.IDravatroSerializable ReadBinary(BinaryReader aInput)
        {
            if (Singleton<SaveGameManager>.Instance.GetCurrentFileVersion() >= 1)
            {
                DravatroSerialization.DravatroSerializer<bool>.Read(aInput, ref m_SoundsActive);
                DravatroSerialization.DravatroSerializer<bool>.Read(aInput, ref m_MusicActive);
            }
            return this;
        }

        public void WriteBinary(BinaryWriter aOutput)
        {
            DravatroSerialization.DravatroSerializer<bool>.Write(aOutput, m_SoundsActive);
            DravatroSerialization.DravatroSerializer<bool>.Write(aOutput, m_MusicActive);
        }
    }

    private OptionsSaveInfo m_SaveGameInfo = null;
	public override void Awake()
	{
        m_DontDestroyOnLoad = true;
		base.Awake();
	}
    // Use this for initialization
    void Start()
    {
        // Registered under the type's full name, with load, save and reset callbacks.
        Singleton<SaveGameManager>.Instance.Register(GetType().ToString(), LoadGame, SaveGame, ResetData);
		MessageManager.RegisterCallback(MessageIDs.MSG_EnableSound, EnableSound);
		MessageManager.RegisterCallback(MessageIDs.MSG_EnableMusic, EnableMusic);
    }
	
	public override void OnDestroy()
	{
		base.OnDestroy();

		MessageManager.UnregisterCallback(MessageIDs.MSG_EnableSound, EnableSound);
		MessageManager.UnregisterCallback(MessageIDs.MSG_EnableMusic, EnableMusic);
	}

    public void ResetData()
    {
        // Free existing data if any
        if (m_SaveGameInfo != null)
        {
            // Cleans the old record before it is replaced.
            m_SaveGameInfo.Clean();
        }

        m_SaveGameInfo = new OptionsSaveInfo();
        m_SaveGameInfo.ResetData();
    }

    public void SaveGame(BinaryWriter ao_OutputStream)
    {
        DravatroSerialization.DravatroSerializerClass<OptionsSaveInfo>.Write(ao_OutputStream, m_SaveGameInfo);
    }
    public void LoadGame(BinaryReader ao_InputStream)
    {
        // Replaces the record with the one read from the stream.
        DravatroSerialization.DravatroSerializerClass<OptionsSaveInfo>.Read(ao_InputStream, out m_SaveGameInfo);
    }

    public bool SoundsActive
    {
        get { return m_SaveGameInfo.m_SoundsActive; }
        set { m_SaveGameInfo.m_SoundsActive = value; }
    }

    public bool MusicActive
    {
        get { return m_SaveGameInfo.m_MusicActive; }
        set { m_SaveGameInfo.m_MusicActive = value; }
    }

    private void EnableSound(object[] ao_Params)
    {
        // Stores the flag and mutes all audio when it is false.
        SoundsActive = ao_Params[0].ResultToBool();
		Singleton<RenneVan.AudioManager>.Instance.MuteAll(!ao_Params[0].ResultToBool());
    }

    private void EnableMusic(object[] ao_Params)
    {
        // Stores the flag only; audio is not changed here.
        MusicActive = ao_Params[0].ResultToBool();
    }
}
