/*
 * Awake reads every stored slot into memory as raw bytes before any key registers, so Register can
 * hand a key its bytes at once; reaching the manager through Instance runs Awake during
 * AddComponent, before the first Register. Each slot's callbacks own its byte layout, and the
 * manager only keeps the bytes they write. Saving runs a slot's save callback into a memory
 * buffer, stamps it with FILE_VERSION and rewrites the whole file from memory. Keys found in the
 * file but never registered keep their bytes and version and are written back unchanged.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the save file under Application.persistentDataPath: one slot per registered key, each with the
/// version it was written with. A slot is loaded when its key registers, or reset when the file has none.
/// </summary>
public class SaveGameManager : Singleton<SaveGameManager>
{
    public delegate void LoadCallback(BinaryReader i_Reader);
    public delegate void SaveCallback(BinaryWriter i_Writer);
    public delegate void ResetCallback();

    private class Slot
    {
        public LoadCallback m_Load;
        public SaveCallback m_Save;
        public ResetCallback m_Reset;
    }

    public const int FILE_VERSION = 1;

    /// <summary>Whether this build's update (the night level and the videos) is on: a setting from the data file.</summary>
    public bool UPDATE = false;

    public string m_FileName = "savegame.dat";

    private readonly Dictionary<string, Slot> m_Slots = new Dictionary<string, Slot>();
    private readonly Dictionary<string, int> m_StoredVersions = new Dictionary<string, int>();
    private readonly Dictionary<string, byte[]> m_StoredData = new Dictionary<string, byte[]>();
    /// <summary>
    /// Differs from FILE_VERSION only while Register runs a load callback, so that callback can
    /// read a slot written in an older layout.
    /// </summary>
    private int m_ReadVersion = FILE_VERSION;

    private string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, m_FileName); }
    }

    public override void Awake()
    {
        base.Awake();
        ReadFile();
    }

    /// <summary>
    /// Registering a key again replaces its callbacks. A key saved earlier in this run is loaded
    /// from its stored bytes rather than reset.
    /// </summary>
    public void Register(string i_Key, LoadCallback i_Load, SaveCallback i_Save, ResetCallback i_Reset)
    {
        Slot slot = new Slot();
        slot.m_Load = i_Load;
        slot.m_Save = i_Save;
        slot.m_Reset = i_Reset;
        m_Slots[i_Key] = slot;

        byte[] data;
        if (m_StoredData.TryGetValue(i_Key, out data))
        {
            // The slot's version is set before the callback and put back afterwards, so
            // GetCurrentFileVersion is only an older version inside this load.
            m_ReadVersion = m_StoredVersions[i_Key];
            using (BinaryReader reader = new BinaryReader(new MemoryStream(data)))
            {
                i_Load(reader);
            }
            m_ReadVersion = FILE_VERSION;
        }
        else
        {
            i_Reset();
        }
    }

    private void OnApplicationQuit()
    {
        SaveAllData();
    }

    /// <summary>The version of the slot being read, or the current version outside a load.</summary>
    public int GetCurrentFileVersion()
    {
        return m_ReadVersion;
    }

    public void SaveAllData()
    {
        // StoreSlot changes only the stored dictionaries, never m_Slots, so this loop can safely
        // go over the keys.
        foreach (string key in m_Slots.Keys)
        {
            StoreSlot(key);
        }
        WriteFile();
    }

    public void WriteSaveGame(string i_Key)
    {
        StoreSlot(i_Key);
        WriteFile();
    }

    private void StoreSlot(string i_Key)
    {
        // The bytes are taken after the writer has closed the stream; MemoryStream.ToArray still
        // works on a closed stream, and closing first makes sure all writes are in the buffer.
        MemoryStream stream = new MemoryStream();
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
            m_Slots[i_Key].m_Save(writer);
        }
        m_StoredData[i_Key] = stream.ToArray();
        // A slot saved now gets the current version, even if it was read with an older one.
        m_StoredVersions[i_Key] = FILE_VERSION;
    }

    private void ReadFile()
    {
        m_StoredData.Clear();
        m_StoredVersions.Clear();
        // With no file there is no stored data, so every key that registers is reset.
        if (!File.Exists(FilePath))
        {
            return;
        }
        using (BinaryReader reader = new BinaryReader(File.OpenRead(FilePath)))
        {
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string key = reader.ReadString();
                m_StoredVersions[key] = reader.ReadInt32();
                // A length, then that many bytes, in the same order WriteFile uses: key, version,
                // length, data.
                m_StoredData[key] = reader.ReadBytes(reader.ReadInt32());
            }
        }
    }

    private void WriteFile()
    {
        // File.Create truncates any existing file, so each write replaces the whole save, count
        // included.
        Directory.CreateDirectory(Application.persistentDataPath);
        using (BinaryWriter writer = new BinaryWriter(File.Create(FilePath)))
        {
            writer.Write(m_StoredData.Count);
            foreach (KeyValuePair<string, byte[]> pair in m_StoredData)
            {
                writer.Write(pair.Key);
                writer.Write(m_StoredVersions[pair.Key]);
                writer.Write(pair.Value.Length);
                writer.Write(pair.Value);
            }
        }
    }
}
