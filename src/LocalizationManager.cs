using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's strings in the current language, by id. An id with no string gives the id itself.
/// </summary>
public class LocalizationManager : Singleton<LocalizationManager>
{
    [System.Serializable]
    public class Entry
    {
        public string m_Key;
        public string m_Text;
    }

    public LanguageCode m_Language = LanguageCode.EN;
    public List<Entry> m_Strings = new List<Entry>();

    private Dictionary<string, string> m_Table;

    public LanguageCode CurrentLang
    {
        get { return m_Language; }
    }

    public string GetString(LocID i_Key)
    {
        return GetString(i_Key.ToString());
    }

    public string GetString(string i_Key)
    {
        if (m_Table == null)
        {
            m_Table = new Dictionary<string, string>();
            foreach (Entry entry in m_Strings)
            {
                m_Table[entry.m_Key] = entry.m_Text;
            }
        }
        string text;
        return m_Table.TryGetValue(i_Key, out text) ? text : i_Key;
    }
}
