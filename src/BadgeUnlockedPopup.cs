/*
 * Shows the badge just earned with its name, description and icon, reports it to analytics, and
 * stays up for m_TimeStay seconds before deactivating. While a loading window is open, the popup
 * is hidden by alpha and its timer pauses. On close, it calls GameManager.SetGame if a game exists
 * that has neither started nor ended.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DRAVATRO_LayerWindow;
using DaltaZo;
using RenneVan;
 
public class BadgeUnlockedPopup : Window
{
	public static OnDisplayedCallback m_DisplayedCallback = null;
	public delegate void OnDisplayedCallback();

	public TextMeshProUGUI m_Title;
	public TextMeshProUGUI m_Description;
	public Image m_BadgeIcon;

	float m_CurrentTime;
	public float m_TimeStay = 5;
	BadgeID.ID m_BadgeID;

	void OnDestroy()
	{
		m_Title = null;
		m_BadgeIcon = null;
	}
	
	void Start()
	{
		m_CurrentTime = this.m_TimeStay;
		AudioManager.Instance.Play( AudioID_Global.game_badge_obtained );
	}

	public void InitInfos( BadgeManager.BadgeInfo i_Badge)
	{
		m_Title.text = i_Badge.GetName();
		m_Description.text = i_Badge.GetDescription();
		m_BadgeIcon.sprite = i_Badge.m_Icon;
		m_BadgeID = i_Badge.m_ID;

		// The mobile event sends the badge's display name after "v45=". The app-state event also
		// sends the current level, but only when a GameplayManager exists.
		ADMSManager.Instance.TrackEventMobile( ADMSEvent.BadgeReward, "v45=" + i_Badge.GetName() );
		if(GameplayManager.Exists())
		{
			ADMSManager.Instance.TrackAppState("badgeearned",
				ProgressionManager.Instance.m_CurrentLevel.ToString());
		}
	}

	protected override void Update()
	{
		base.Update();

		Window loading = WindowManager.Instance.GetWindow( WindowID.ID.LoadingWindow );
		if ( loading == null ) {
			if ( m_CanvasGroup.alpha <= 0 ) {
				m_CanvasGroup.alpha = 1;
			}
			// The countdown only runs while no loading window exists, so the default 5 seconds is
			// visible time, whatever time is spent loading.
			if ( m_CurrentTime > 0 ) {
				m_CurrentTime -= Time.deltaTime;
			} else {
				m_WindowSM.SetState( (int)WindowState.State.desactive );
			}
		} else {
			if ( m_CanvasGroup.alpha > 0 ) {
				m_CanvasGroup.alpha = 0;
			}
		}
	}

	public void OnClick_SeeAll()
	{
		// Opens the badge carousel centered on this badge, with no loaded callback.
		BadgesViewPopup.LoadPopup( m_BadgeID, null );
	}

	public void OnClick_SaveBadges()
	{

	}

	public void OnClick_Resume()
	{
        Close();
		WindowManager.Instance.AddWindow(WindowID.ID.CountdownPopup);
    }


	protected override void WindowClosed()
	{
		base.WindowClosed();
		if( GameManager.Exists() == true && GameManager.Instance.GameEnded == false && GameManager.Instance.GameStart == false )
			GameManager.Instance.SetGame();
	}
}
