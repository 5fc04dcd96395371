/*
 * Keeps the list of tutorial entries and their shown flags, and opens the TutorialPopup for one
 * entry at a time. ShowTutorial refuses while a tutorial is on screen. When the popup reports
 * completion, the entry's follow-up is queued, and Update retries it until it opens or is found
 * already shown. While a tutorial is open, OnTap and OnStopFlying forward input to its popup
 * through m_ActionCallback. Shown flags are saved and loaded as a dictionary keyed by list
 * position.
 */
using UnityEngine;
using System.Collections.Generic;
using DRAVATRO_LayerWindow;
using DaltaZo;
using RenneVan;

public class TutorialManager : Singleton<TutorialManager>
{
	
    [System.Serializable]
    public class TutorialInfo
    {
        public TutorialId m_Id;

        [Enum(typeof(LocID))]
        public string m_TextTitleMobile;

        [Enum(typeof(LocID))]
        public string m_TextTitlePc;

        public bool m_BtnNext;
        [HideInInspector]
        public bool m_Shown;
        public bool m_PauseGame = true;
        public TutorialId m_NextTuto = TutorialId.None;

        public string GetTitle()
        {
            string title = m_TextTitleMobile;
            // With localization on, m_TextTitleMobile is used as a lookup key. Otherwise it is
            // returned as the literal title.
            if (Singleton<TutorialManager>.Instance.m_UseLocalization)
            {
                return Singleton<LocalizationManager>.Instance.GetString(title);
            }
            else
            {
                return title;
            }
        }
    }


    public enum InputAction
    {
        tap,
        stopFly,
    }
    public delegate void InputActionCallback(InputAction i_Action);
    public InputActionCallback m_ActionCallback;

    public List<TutorialInfo> m_Tutorials = new List<TutorialInfo>();

    public bool m_UseLocalization;

    private TutorialInfo m_CurrentTuto;

    private TutorialInfo m_NextTuto;

    public void LoadProfile(Dictionary<int ,bool> saveInfo)
    {
        // Keys are indices into m_Tutorials, not tutorial ids, so reordering the list makes saved
        // flags land on different entries. Indices missing from the save reset to false.
        for ( int i = 0; i < m_Tutorials.Count; ++i )
        {
            if ( saveInfo.ContainsKey( i ) ) {
                m_Tutorials[i].m_Shown = saveInfo[i];
            } else {
                m_Tutorials[i].m_Shown = false;
            }
        }
    }

    public Dictionary<int ,bool> SaveProfile()
    {
        Dictionary<int ,bool> result = new Dictionary<int, bool>();
        for ( int i = 0; i < m_Tutorials.Count; ++i ) {
            result.Add( i, m_Tutorials[i].m_Shown);
        }
        return result;
    }

	void Update ()
	{
        // The queued follow-up is retried every frame until ShowTutorial opens it, or finds it
        // shown, and clears m_NextTuto.
        if (m_NextTuto != null)
        {
            ShowTutorial(m_NextTuto.m_Id);
        }
	}

    public void SetTutorialDone(TutorialId i_Id)
    {
        foreach (TutorialInfo t in m_Tutorials)
        {
            if (t.m_Id == i_Id)
            {
                // Only the first entry with this id is marked; any duplicates keep their flags.
                t.m_Shown = true;
                break;
            }
        }
    }

    public bool IsTutorialDone(TutorialId i_Id)
    {
        foreach (TutorialInfo t in m_Tutorials)
        {
            if (t.m_Id == i_Id)
            {
                return (t.m_Shown);
            }
        }
        // An id with no entry counts as not done.
        return (false);
    }

    public bool IsAllTutorialDone()
    {
        foreach (TutorialInfo t in m_Tutorials)
        {
            // An empty list counts as all done.
            if (!t.m_Shown)
                return false;
        }
        return true;
    }

    TutorialInfo GetTutoInfoByID(TutorialId i_ID)
    {
        foreach (TutorialInfo t in m_Tutorials)
        {
            if (t.m_Id == i_ID)
                return t;
        }
        return null;
    }

    public bool ShowTutorial(TutorialId id)
    {
        if (m_CurrentTuto != null)
            return false;
        // While a follow-up is queued, any other id is refused so the chain is not interrupted.
        if (m_NextTuto != null && m_NextTuto.m_Id != id)
            return false;

        foreach ( TutorialInfo t in m_Tutorials ) {
            if (t.m_Id == id) {
                if (t.m_Shown == false) {

                    // Opening does not set m_Shown; the entry is only marked through
                    // SetTutorialDone or SaveTutorial.
                    WindowManager.Instance.AddWindow(WindowID.ID.TutorialPopup);
                    TutorialPopup window = WindowManager.Instance.GetWindow(WindowID.ID.TutorialPopup) as TutorialPopup;
                    TutorialInfo tInfo = GetPageInfo(id);
                    window.Show(tInfo);
                    m_CurrentTuto = tInfo;
                    m_NextTuto = null;
                    window.OnTutoCompleted +=OnTutoCompleted;
                    // The most recently opened popup replaces any earlier input receiver.
                    m_ActionCallback = window.ActionDetectedCallback;
                    return true;
                } else {  
                    // A follow-up shown already (a save may hold it) is dropped from the queue.
                    m_NextTuto = null;
                    return false;
                }
            }
        }
        return false;
    }

    void OnTutoCompleted()
    {
        if (m_CurrentTuto.m_NextTuto != TutorialId.None)
        {
            m_NextTuto = GetTutoInfoByID(m_CurrentTuto.m_NextTuto);// have to be done at next frame for next tuto
        }
        // Clearing the current entry lets the queued follow-up pass the first check in
        // ShowTutorial on the next Update.
        m_CurrentTuto = null;
    }

    public void SaveTutorial(TutorialId i_ID)
    {
        TutorialInfo t = GetPageInfo(i_ID);
        t.m_Shown = true;
        SaveTutorial();
    }

    public void SaveTutorial()
    {
        // The save is written under the type name of ProfileManager's instance.
        SaveGameManager.Instance.WriteSaveGame(ProfileManager.Instance.GetType().ToString());
    }

    public TutorialInfo GetPageInfo(TutorialId pageId)
    {
        for ( int i = 0; i < m_Tutorials.Count; ++i ) {
            if ( m_Tutorials[i].m_Id == pageId  ) {
                return m_Tutorials[i];
            }
        }
        return null;
    }

    public void OnTap()
    {
        // Input is dropped when no popup has registered a receiver.
        if (m_ActionCallback != null) {
            m_ActionCallback(InputAction.tap);
        }
    }

    public void OnStopFlying()
    {
        if (m_ActionCallback != null) {
            m_ActionCallback(InputAction.stopFly);
        }
    }
}
