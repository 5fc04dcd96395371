/*
 * Shows every badge in a horizontal scroll carousel, with the name, description and icon of the
 * centered one, starting on the badge id passed to LoadPopup. The centered index m_CenterItem
 * drives everything. The arrow buttons step it, dragging recomputes it from the scroll position,
 * and Update eases the scroll toward it when no pointer is down. Badges are spaced evenly over the
 * normalized horizontal range, 1/(count-1) apart. Analytics events are sent on show and on each
 * arrow click.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using DRAVATRO_LayerWindow;
using DaltaZo;

public class BadgesViewPopup : Window
{
	public static BadgeID.ID m_ID_Badge;
	public delegate void LoadedCallback( BadgesViewPopup ao_Popup );
	public delegate void CloseCallback();

	public ScrollRect m_ScrollList;
	public GameObject m_PanelPrefab;
	public TextMeshProUGUI m_NameLabel, m_DescriptionLabel;
	public Image m_BadgeIcon;
	public EventButton m_BtnPrevious, m_BtnNext;

	int m_StartPage = 0, m_CenterItem = 0;

	List<BadgePanel> m_Panels;
	List<BadgeManager.BadgeInfo> m_BadgeInfolist = new List<BadgeManager.BadgeInfo>();

	static LoadedCallback m_LoadedCallback;
	[HideInInspector]
	public CloseCallback m_CloseCallback;

	int m_NbrPanels = 25;
	public float m_PageSwapSensibility = 0.2f;

	void Start()
	{
		ADMSManager.Instance.TrackAppState("badgecarrousel", string.Empty );
	    ADMSManager.Instance.TrackEventMobile( ADMSEvent.BadgeCarrousel, "pev1=" + ADMSManager.Instance.GetAppName() + ":badgecarrousel" ); 
		ADMSManager.Instance.TrackEventWeb("badgecarrousel", "show", string.Empty);
        if ( m_LoadedCallback != null ) {
			m_LoadedCallback(this);
			m_LoadedCallback = null;
		}

		for (int i = 0; i < BadgeManager.Instance.m_Badges.Count; i++)
			m_BadgeInfolist.Add(BadgeManager.Instance.m_Badges[i]);

		m_NbrPanels = m_BadgeInfolist.Count;
		
		// The content width set in the prefab is treated as one page and multiplied by the badge
		// count.
		m_ScrollList.content.sizeDelta = new Vector2( m_ScrollList.content.sizeDelta.x * m_NbrPanels, m_ScrollList.content.sizeDelta.y );
		for ( int i = 0; i < m_NbrPanels; i++ ) {
			BadgeManager.BadgeInfo badgeInfo = m_BadgeInfolist[i];
			// If the id is not found, the carousel starts at index 0. With duplicate ids, the last
			// match wins.
			if (m_ID_Badge == badgeInfo.m_ID)
				m_CenterItem = i;
		}

		m_Panels = new List<BadgePanel>();
        m_ScrollList.normalizedPosition = Vector2.zero;
        SetCenterItem(true);
		UpdateInfos();
	}

	void OnDestroy()
	{
		if (PoolManager.Exists() && m_Panels != null) {
			foreach ( BadgePanel panel in m_Panels) {
				PoolManager.Instance.PoolObject(panel.gameObject);
			}
		}
		m_ScrollList = null;
		m_PanelPrefab = null;
		m_NameLabel = null;
		m_BtnPrevious = null;
		m_BtnNext = null;
	}

	void UpdateInfos()
	{
		BadgeManager.BadgeInfo info = m_BadgeInfolist[m_CenterItem];
		m_NameLabel.text = info.GetName();
		m_DescriptionLabel.text = info.GetDescription();
		m_BadgeIcon.sprite = info.m_Icon;

		Color col = m_BadgeIcon.color;
		col.a = 0.5f;

		// Badges not yet completed show their icon at half opacity.
		if (info.Completed()) {
			col.a = 1f;
		}
		m_BadgeIcon.color = col;

		if ( m_CenterItem == 0)
			m_BtnPrevious.gameObject.SetActive( false );
		else
			m_BtnPrevious.gameObject.SetActive( true );

		if( m_CenterItem == m_NbrPanels -1)
			m_BtnNext.gameObject.SetActive(false);
		else
			m_BtnNext.gameObject.SetActive(true);
	}

	float GetPanelSizeRatioX()
	{
		// With 5 badges the step is 0.25, so item 2 sits at normalized position 0.5.
		return 1.0f/( m_NbrPanels - 1 );
	}

	void SetCenterItem( bool instant = true )
	{
		float sizeRatioX = GetPanelSizeRatioX();
		// Instant uses a lerp factor of 1, which jumps straight to the target. Otherwise min(1,
		// deltaTime*5) moves part of the way each frame, e.g. about 8% at 1/60 s.
		m_ScrollList.horizontalNormalizedPosition = Mathf.Lerp( m_ScrollList.horizontalNormalizedPosition, m_CenterItem * sizeRatioX, (instant == true)?1:Mathf.Min ( 1, Time.deltaTime * 5) );
	}

	public void OnClick_OK()
	{
		if (m_CloseCallback != null) m_CloseCallback();
		Close();
	}

	public void OnClick_Previous()
	{
		ADMSManager.Instance.TrackEventMobile( ADMSEvent.BadgeCarrousel, "pev1=" + ADMSManager.Instance.GetAppName() + ":badgecarrousel:leftarrowclick" );
		ADMSManager.Instance.TrackEventWeb("badgecarrousel", "leftarrowclick", string.Empty);
		m_CenterItem--;
		CheckUnderWonder(-1);
		SetCenterItem( true );
		UpdateInfos();
	}

	public void OnClick_Next()
	{
		ADMSManager.Instance.TrackEventMobile( ADMSEvent.BadgeCarrousel, "pev1=" + ADMSManager.Instance.GetAppName() + ":badgecarrousel:rightarrowclick" );
		ADMSManager.Instance.TrackEventWeb("badgecarrousel", "rightarrowclick", string.Empty);
		m_CenterItem++;
		CheckUnderWonder(+1);
		SetCenterItem( true );	
		UpdateInfos();
	}

	void CheckUnderWonder(int _next)
	{
		BadgeManager.BadgeInfo badgeInfo = m_BadgeInfolist[m_CenterItem];
		// Landing on the Spelunker badge while SaveGameManager.UPDATE is false moves one more step
		// in the same direction, so that badge is skipped.
		if(badgeInfo.m_ID == BadgeID.ID.Spelunker)
		{
			if(!SaveGameManager.Instance.UPDATE)
				m_CenterItem = m_CenterItem + _next;
		}
	}
	
	protected override void Update()
	{
		base.Update();
		float sizeRatioX = GetPanelSizeRatioX();
		// Easing only runs with no touch and no mouse button held, so it never fights a drag. It
		// stops once the position exactly equals the target.
		if(Input.touchCount == 0 && (Input.GetMouseButton(0) == false) && (m_CenterItem *sizeRatioX != m_ScrollList.horizontalNormalizedPosition))
		{
			SetCenterItem( false );
			UpdateInfos();
		}
	}

	public void OnScrollChanged( Vector2 v )
	{
		if ( Input.GetMouseButton(0) ) {

			// With sensitivity 0.2 and start page 3: dragging right to 3.25 selects 4, while 3.1
			// stays 3. Dragging left to 2.7 selects 2, while 2.85 stays 3.
			float page = Mathf.Clamp( GetCurrentPage(v.x), 0, m_NbrPanels-1 );
			float decPart = page % 1;

			if (page < m_StartPage) {
				if (decPart <= 1 - m_PageSwapSensibility) {
					m_CenterItem = Mathf.FloorToInt( page );
				} else {
					m_CenterItem = Mathf.CeilToInt( page );
				}
			} else {
                if (decPart >= m_PageSwapSensibility)
                {
                    m_CenterItem = Mathf.CeilToInt(page );
                }
				else {
					m_CenterItem = Mathf.FloorToInt( page );
				}
			}
			m_CenterItem = Mathf.Min( m_CenterItem, m_NbrPanels-1 );
			UpdateInfos();
		} else {
			// While not dragging, the current item is recorded as the drag's start page, which
			// decides the snap direction above.
			m_StartPage = m_CenterItem;
		}
	}

	float GetCurrentPage( float posX )
	{
		float percent = 1.0f/(m_NbrPanels-1);
		for ( int i = 0; i < m_NbrPanels; ++i ) {
			float minPos = GetPagePos( i, percent );
			float maxPos = GetPagePos( i + 1, percent );
			if( posX >= minPos && posX <= maxPos) {
				// Returns the segment index plus the fraction across it, e.g. 5 badges and posX
				// 0.6 give 2 + 0.1/0.25 = 2.4. A negative position returns 0.
				return i + (posX - minPos)/(maxPos-minPos);
			}
		}
		return 0;
	}

	float GetPagePos( int pageId, float percent )
	{
		return pageId * percent;
	}

	public override bool OnBackButton()
	{
		OnClick_OK();
		return true;
	}

	public static bool LoadPopup( BadgeID.ID id, LoadedCallback ao_Callback )
	{
		// Refused while an earlier non-null loaded callback is still waiting for Start to fire.
		// The id is static and is read in Start.
		if( m_LoadedCallback == null && WindowManager.Exists() == true)
		{
			m_ID_Badge = id;
			m_LoadedCallback = ao_Callback;
			WindowManager.Instance.AddWindow( WindowID.ID.BadgeViewPopup );
			return true;
		}
		return false; 
	}
}
