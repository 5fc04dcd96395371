/*
 * Slides a RectTransform horizontally between m_PosStart and m_PosEnd, following m_Curve over
 * unscaled time so it keeps moving while the game is paused. m_Direction holds the state: 0 is
 * idle, 1 plays forward and -1 plays backward. Clicks or PlayIn/PlayOut set the direction, and
 * Update then steps along the curve.
 */
using UnityEngine;

public class AdNoozeCurve : MonoBehaviour 
{
	public AnimationCurve m_Curve;
	public float m_PosStart = 600.0f;
	public float m_PosEnd = 0.0f;

	private float m_Direction = 1.0f;
	private float m_CurrentValue = 0.0f;

	private float m_Start;
	private float m_End;

	RectTransform m_Transform;

	void Awake ()
	{
		m_Transform = GetComponent<RectTransform>();

		m_Direction = 0.0f;
		// The curve needs at least one key, because the first and last key times bound the
		// playback range.
		m_Start = m_Curve[0].time;
		m_End = m_Curve[m_Curve.length - 1].time;
		m_Transform.anchoredPosition = Vector3.right * m_PosStart;

	}

	void Update ()
	{
		// This stops at either end of the curve, and it also stops while m_Direction is 0, since
		// the current value starts at m_Start.
		if ( (m_CurrentValue >= m_End && m_Direction > 0.0f) 
		   || (m_CurrentValue <= m_Start && m_Direction <= 0.0f) )
		{
			return;
		}
		
		m_CurrentValue += Time.unscaledDeltaTime * m_Direction;

		m_CurrentValue = Mathf.Clamp(m_CurrentValue, m_Start, m_End);

		// A curve value of 1 places the object at m_PosStart and 0 at m_PosEnd. For example, a
		// value of 0.5 with 600 and 0 gives x = 300.
		m_Transform.anchoredPosition = Vector3.right * (m_Curve.Evaluate(m_CurrentValue) * (m_PosStart - m_PosEnd) + m_PosEnd);

	}

	public void OnClick_SwitchDirection()
	{
		// The first click leaves the idle state and reports "enter". Every later click flips the
		// direction and reports "exit", whichever way it flips.
		if ( m_Direction == 0.0f )
		{
			m_Direction = 1;
			Singleton<ADMSManager>.Instance.TrackEventMobile(40, "pev1=" + Singleton<ADMSManager>.Instance.GetAppName() + ":adnooze:enter");
			Singleton<ADMSManager>.Instance.TrackEventWeb("adnooze", "enter", string.Empty);
		}
		else
		{
			m_Direction *= -1;
			Singleton<ADMSManager>.Instance.TrackEventMobile(40, "pev1=" + Singleton<ADMSManager>.Instance.GetAppName() + ":adnooze:exit");
			Singleton<ADMSManager>.Instance.TrackEventWeb("adnooze", "exit", string.Empty);
		}
	}

	public void PlayIn ()
	{
		m_Direction = 1;
	}

	public void PlayOut ()
	{
		m_Direction = -1;
	}
}
