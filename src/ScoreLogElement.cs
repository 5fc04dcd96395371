/*
 * A pooled score popup: PlayNOFX sets its text and resets the timer, Update counts up to
 * m_ShowTime, and End then returns the object to the PoolManager and raises OnFinish.
 */
using UnityEngine;

public class ScoreLogElement : MonoBehaviour
{
	public TMPro.TextMeshProUGUI m_Text;

	[HideInInspector]
	public ScoreManager.ScoreType m_Type;
	[HideInInspector]
	public float m_Score;
	public float m_ShowTime = 1f;

	private float m_DefaultSize;
	private float m_Timer;

	public delegate void OnFinishEvent(ScoreLogElement i_Element);
	public OnFinishEvent OnFinish;

	void Start()
	{
		// Captured once so that PoolOnDestroy can restore this size.
		m_DefaultSize = m_Text.fontSize;
	}

	public void PoolOnStart()
	{
		m_Score = 0;
		m_Timer = 0;
	}

	public void PoolOnDestroy()
	{
		m_Text.fontSize = m_DefaultSize;
	}

	private void Update()
	{
		m_Timer += Time.deltaTime;

		if (m_Timer >= m_ShowTime)
		{
			End();
		}
	}

	public void PlayNOFX(ScoreManager.ScoreType i_Type, string i_Text, float i_Score)
	{
		m_Timer = 0;
		m_Type = i_Type;
		m_Score = i_Score;

		// For example, "Combo" with 50 shows "Combo +50"; the text-only overload below keeps
		// m_Score as it was.
		m_Text.text = i_Text + " +" + i_Score;
	}

	public void PlayNOFX(ScoreManager.ScoreType i_Type, string i_Text)
	{
		m_Timer = 0;
		m_Type = i_Type;

		m_Text.text = i_Text;
	}

	public void End()
	{
		transform.SetParent(null);
		Singleton<PoolManager>.Instance.PoolObject(gameObject);

		if (OnFinish != null)
		{
			OnFinish(this);
		}
	}
}
