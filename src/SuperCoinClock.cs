/*
 * Shows a clock while the coin manager is in Super mode. Mode changes toggle the three images, and
 * each frame fills them from the manager's remaining progress, or with 0 outside Super mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class SuperCoinClock : MonoBehaviour 
{
	public Image m_BG;
	public Image m_Icon;
	public Image m_Fill;

	private CoinManager m_CoinManager;
	private bool m_SuperCoinMode = false;

	void Start()
	{
		m_CoinManager = Singleton<GameManager>.Instance.m_CoinManager;
		m_CoinManager.OnModeChanged += OnCoinModeChanged;
	}

	void OnDestroy()
	{
		// A clock destroyed before Start never subscribed.
		if (m_CoinManager != null)
			m_CoinManager.OnModeChanged -= OnCoinModeChanged;
	}

	void Update()
	{
		float l_FillAmount = 0;

		if (m_SuperCoinMode == true)
		{
			l_FillAmount = m_CoinManager.RemainingProgress;
		}

		m_Fill.fillAmount = l_FillAmount;
	}

	private void OnCoinModeChanged(CoinManager.Mode i_Mode)
	{
		// Every mode other than Super hides the clock.
		if (i_Mode == CoinManager.Mode.Super)
		{
			m_SuperCoinMode = true;
		}
		else
		{
			m_SuperCoinMode = false;
		}

		m_BG.enabled = m_SuperCoinMode;
		m_Icon.enabled = m_SuperCoinMode;
		m_Fill.enabled = m_SuperCoinMode;
	}
}
