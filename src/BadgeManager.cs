/*
 * Tracks badge progress and shows unlocks. Each BadgeInfo in m_Badges holds a current value and a
 * target, and Notify calls either add to that value or replace it. When a badge first reaches its
 * target, ShowBadgeUnlock opens a popup, or queues it while a popup is open. It also adds the
 * badge to the earned list and sends the earned aliases through PhotonManager. Update opens queued
 * popups one at a time and turns the HUD back on afterwards. StartNewGame and CompleteLevel
 * bracket a run, which controls in-level HUD hiding and the reset of single-run badges.
 */
using System.Collections.Generic;
using UnityEngine;
using DaltaZo;

public class BadgeManager : Singleton<BadgeManager> {

    public delegate void OnBadgeUnlockedEvent( BadgeInfo i_Badge );

    [System.Serializable]
    public class BadgeInfo {
        public BadgeID.ID m_ID;
        public bool m_IsSingleRun;
        public bool m_Incremental;
        public float m_CurrentValue;
        public Sprite m_Icon;
        public float m_ValueToReach = 1;
        /// <summary>
        /// Caches this badge's position in m_Badges, where -1 means it has not been looked up yet.
        /// A badge missing from the list keeps -1, so it is searched for again on every call and
        /// its keys use number 0.
        /// </summary>
        private int m_Index = -1;

        public bool Completed()
        {
            return m_CurrentValue >= m_ValueToReach;
        }

        public void SetCompleted()
        {
            m_CurrentValue = m_ValueToReach;
        }

        public void Init()
        {
            m_CurrentValue = 0.0f;
        }
        

        public string GetName()
        {
            int index = GetIndex();
            // Keys count from 1. With the default template, the badge at list position 0 gives
            // "id_Badge1_Title".
            string key = Singleton<BadgeManager>.Instance.m_BadgeTitleTemplate.Replace("{0}", (index + 1).ToString());
            string str = Singleton<LocalizationManager>.Instance.GetString(key);
            // Localized titles may carry the XML apostrophe entity, which is turned back into a
            // plain apostrophe.
            str = str.Replace("&apos;", "'");
            return str;
        }

        public string GetDescription()
        {
            int index = GetIndex();
            string key = Singleton<BadgeManager>.Instance.m_BadgeDescriptionTemplate.Replace("{0}", (index + 1).ToString());
            string str = Singleton<LocalizationManager>.Instance.GetString(key);
            // The description's "{0}" receives the target, so a badge with m_ValueToReach 5 reads
            // "5" there.
            str = str.Replace("{0}", m_ValueToReach.ToString());
            return str;
        }

        public string GetPhotonAlias()
        {
            int index = GetIndex();
            return Singleton<BadgeManager>.Instance.m_BadgeAliasTemplate.Replace("{0}", (index + 1).ToString());
        }

        private int GetIndex()
        {
            if( m_Index == - 1 ) {
                m_Index = Singleton<BadgeManager>.Instance.m_Badges.IndexOf(this);
            }
            return m_Index; 
        }
    }

	[HideInInspector]
	public List<BadgeInfo> m_BadgesEarned_Infos;
	private List<BadgeInfo> m_BadgesUnlocked;
    private bool m_IsInLevel;

    // The list of badges in which can be unlocked.
    public List<BadgeInfo> m_Badges = new List<BadgeInfo>();
	public OnBadgeUnlockedEvent OnBadgeUnlocked;

    public bool m_HideHud;

    public string m_BadgeTitleTemplate = "id_Badge{0}_Title";

    public string m_BadgeDescriptionTemplate = "id_Badge{0}";

    // Template of the name for the photon alias.
    public string m_BadgeAliasTemplate = "swimmington_badge{0}";

	public int BadgesEarned
	{
		get { return m_BadgesEarned_Infos.Count; }
	}

    /// <summary>
    /// Keys are list positions as written by SaveProfile, and missing positions reset to zero.
    /// The earned list is made again from the completed badges.
    /// </summary>
    public void LoadProfile(Dictionary<int,float> saveInfo)
    {
        m_BadgesEarned_Infos.Clear();
        for (int i = 0; i < m_Badges.Count; i++)
        {
            if (saveInfo.ContainsKey(i))
            {
                m_Badges[i].m_CurrentValue = saveInfo[i];

                if (m_Badges[i].Completed())
                {
                    m_BadgesEarned_Infos.Add(m_Badges[i]);
                }
            }
            else
            {
                m_Badges[i].m_CurrentValue = 0;
            }
        }

        if (m_BadgesEarned_Infos.Count > 0)
        {
            SendBadgeToServer();
        }
    }

    public Dictionary<int, float> SaveProfile()
    {
        Dictionary<int, float> badgeinfo = new Dictionary<int,float>();
        for (int i = 0; i < m_Badges.Count; i++)
        {
            // Keys are list positions, not BadgeID values, so reordering m_Badges changes which
            // saved value each badge loads.
            badgeinfo.Add(i, m_Badges[i].m_CurrentValue);
        }
        return badgeinfo;
    }

    public float MergeBadge(int id ,float localValue, float remoteValue)
    {
        BadgeInfo badge = GetBadge((BadgeID.ID)id);

        // Once the local badge is complete, its value wins. Otherwise the higher value is kept:
        // local 2 and remote 3 give 3.
        if (badge.Completed())
        {
            return localValue;
        }

        return Mathf.Max(localValue , remoteValue);
    }

    public bool Notify(BadgeID.ID i_BadgeID, bool i_Completed)
    {
        BadgeInfo badge = GetBadge(i_BadgeID);
        // Only non-incremental badges respond to a yes/no report. true sets the target value and
        // false sets 0. Incremental badges are left unchanged and this returns false.
        if(!badge.m_Incremental)
        {
            return NotifyInternal(badge, i_Completed ? badge.m_ValueToReach : 0);
        }

        return false;
    }

    public bool Notify(BadgeID.ID i_BadgeID, float i_Value)
    {
        // Need find the badge tha match the reference.
        BadgeInfo badge = GetBadge(i_BadgeID);
        return NotifyInternal(badge, i_Value);
    }

    public bool NotifyReset(BadgeID.ID i_BadgeID)
    {
        // Need find the badge tha match the reference.
        BadgeInfo badge = GetBadge(i_BadgeID);
        return NotifyResetInternal(badge);
    }

    private bool NotifyInternal(BadgeInfo i_Badge, float i_Value)
    {
        // Completed badges never change. The call returns true only on the call that crosses the
        // target. For example, with incremental target 10 and current 8, reporting 3 gives 11,
        // unlocks the badge and returns true, and later reports are ignored.
        if( !i_Badge.Completed() )
        {
            if(i_Badge.m_Incremental) {
                i_Badge.m_CurrentValue += i_Value;
            }
            else
            {
                i_Badge.m_CurrentValue = i_Value;
            }

            if( i_Badge.Completed() ) {
                ShowBadgeUnlock(i_Badge);
                return true;
            }
        }

        return false;
    }

    private bool NotifyResetInternal(BadgeManager.BadgeInfo i_Badge)
    {
        if(!i_Badge.Completed())
        {
            // Only unfinished progress is cleared. The result is always false.
            i_Badge.m_CurrentValue = 0.0f;
        }

        return false;
    }
    
    public BadgeInfo GetBadge(BadgeID.ID i_BadgeID)
    {
        // Linear search by ID. Returns null when no badge carries that ID, and the Notify paths
        // use the result without checking it.
        for( int i = 0; i < m_Badges.Count; ++i) {
            if( i_BadgeID == m_Badges[i].m_ID ) {
                    return m_Badges[i];
            }
        }

        return null;
    }

	public void CompleteLevel()
	{
        // Will force the popup close if any.
        DRAVATRO_LayerWindow.Window window = Singleton< DRAVATRO_LayerWindow.WindowManager > .Instance.GetWindow( WindowID.ID.BadgeUnlockedPopup );
        // Closing the popup and dropping the queue means popups still waiting are never shown,
        // though those badges stay in the earned list.
        if( window != null ) {
            window.Close( true );
        }

		m_BadgesUnlocked = null;
        m_IsInLevel = false;
	}

	public bool ShowBadgeUnlock(BadgeInfo i_Badge)
	{
		// The HUD is flagged for hiding only during a level. Update turns it back on after the
		// last popup closes.
		if( m_IsInLevel ) {
			m_HideHud = true;
		}

		DRAVATRO_LayerWindow.Window window = Singleton< DRAVATRO_LayerWindow.WindowManager > .Instance.GetWindow( WindowID.ID.BadgeUnlockedPopup );
		// With no popup open, the badge is shown now and true is returned. Otherwise it is queued
		// and false is returned. Both paths record the badge as earned and send the list.
		if( window == null ) {
			OpenPopupBadgeUnlock(i_Badge);
            
            if (m_BadgesEarned_Infos != null)
            {
                m_BadgesEarned_Infos.Add(i_Badge);
            }
            
            // Each send carries the whole earned list, not just the new badge.
            Singleton<BadgeManager>.Instance.SendBadgeToServer();

			return true;
		}
		else
		{
			if( m_BadgesUnlocked!= null ) {
				m_BadgesUnlocked.Add( i_Badge );
			}
			else {
				m_BadgesUnlocked = new List<BadgeInfo>();
				m_BadgesUnlocked.Add( i_Badge );
			}
			
			if( m_BadgesEarned_Infos != null ) {
				m_BadgesEarned_Infos.Add( i_Badge );
			}
            
            Singleton<BadgeManager>.Instance.SendBadgeToServer();
			return false;

        }
	}
    
    private void Update()
	{
		// The queue branch comes first, so the HUD stays hidden until the queue is empty and the
		// last popup has closed.
		if( m_BadgesUnlocked != null ) {
			// Check if the currently is open.
			DRAVATRO_LayerWindow.Window window = Singleton< DRAVATRO_LayerWindow.WindowManager >.Instance.GetWindow ( WindowID.ID.BadgeUnlockedPopup );
			if( window == null ) {
				OpenPopupBadgeUnlock( m_BadgesUnlocked[0] ); //open can be safe because window is null don't need to wait for messagebox close end (there are a bool for delay the creation if there are a messagebox)
				// The badge is removed only after its popup opens. An empty queue becomes null so
				// the HUD branch can run on a later frame.
				m_BadgesUnlocked.RemoveAt( 0 );

				if( m_BadgesUnlocked.Count == 0 ) {
					m_BadgesUnlocked = null;
				}
			}
		}

		// Show hud after popup is close.
		else if( m_HideHud ) {
			// Check if the currently is open.
			DRAVATRO_LayerWindow.Window window = Singleton< DRAVATRO_LayerWindow.WindowManager >.Instance.GetWindow ( WindowID.ID.BadgeUnlockedPopup );
			if( window == null ) {
				m_HideHud = false;

				HUDWindow hud = Singleton< DRAVATRO_LayerWindow.WindowManager > .Instance.GetWindow( WindowID.ID.HUDWindow ) as HUDWindow;
				if( hud != null ) {
					hud.gameObject.SetActive( true );
				}
			}
		}
	}
    
    private void OpenPopupBadgeUnlock(BadgeInfo i_Badge)
    {
        // Listeners hear about every unlock just before its window opens, whether the popup was
        // immediate or queued.
        if( OnBadgeUnlocked != null ) {
            OnBadgeUnlocked( i_Badge );
        }

        Singleton< DRAVATRO_LayerWindow.WindowManager >.Instance.AddWindow ( WindowID.ID.BadgeUnlockedPopup );

        // The window just added is fetched again so it can be filled with this badge.
        BadgeUnlockedPopup window = Singleton< DRAVATRO_LayerWindow.WindowManager >.Instance.GetWindow ( WindowID.ID.BadgeUnlockedPopup ) as BadgeUnlockedPopup;
        window.InitInfos( i_Badge );
    }

    public void StartNewGame()
    {
        if (m_BadgesEarned_Infos != null)
        {
            m_BadgesEarned_Infos.Clear();
            m_BadgesEarned_Infos = null;
        }

        m_BadgesEarned_Infos = new List<BadgeInfo>();

        for (int i = 0; i < m_Badges.Count; i++)
        {
            // Unfinished single-run badges restart at zero. Completed badges and badges that span
            // several runs keep their progress.
            if (!m_Badges[i].Completed() && m_Badges[i].m_IsSingleRun)
            {
                m_Badges[i].m_CurrentValue = 0;
            }
        }

        // The in-level flag enables HUD hiding and is passed with unlock requests to the server.
        m_IsInLevel = true;
    }
    
    public void ClearEarnedBadge()
    {
        if (m_BadgesEarned_Infos != null)
        {
            m_BadgesEarned_Infos.Clear();
            m_BadgesEarned_Infos = null;
        }

        // Only the earned list is replaced. Badge progress is untouched.
        m_BadgesEarned_Infos = new List<BadgeInfo>();
    }

    public void UnlockBadgesByAlias(string[] badges)
    {
        for (int i = 0; i < badges.Length; i++)
        {
            for (int j = 0; j < m_Badges.Count; j++)
            {
                // Compares against each badge's generated alias. Unknown aliases are skipped. A
                // match completes the badge without a popup and without adding it to the earned
                // list.
                if (m_Badges[j].GetPhotonAlias() == badges[i])
                {
                    m_Badges[j].SetCompleted();
                    break;
                }
            }
        }
    }

    public void SendBadgeToServer()
    {
        // Only Photon users send, and a request goes out only when at least one badge has been
        // earned.
        if (Singleton<PhotonManager>.Instance.IsPhotonUser)
        {
            string currToken = Singleton<ProfileManager>.Instance.CurrentProfile.m_UserToken;
            List<string> badges = new List<string>();
            for (int i = 0; i < m_BadgesEarned_Infos.Count; i++)
            {
                badges.Add(m_BadgesEarned_Infos[i].GetPhotonAlias());
            }

            if (badges.Count > 0)
            {
                Singleton<PhotonManager>.Instance.SendUnlockBadgeRequest(currToken, badges.ToArray(),m_IsInLevel, OnBadgeUnlockResponse);
            }
        }
    }

    /// <summary>
    /// The server's reply, including any error code, is ignored.
    /// </summary>
    void OnBadgeUnlockResponse(bool success, int errorCode, Dictionary<string, System.Object> data)
    {

    }
}
