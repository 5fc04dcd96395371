/*
 * A HUD clock for one powerup type. Once a powerup of m_Type enters the player's inventory, the
 * clock shows its images and each frame fills them with the share of time left. It hides them
 * again when that powerup ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerupClock : MonoBehaviour
{
	public PowerupType m_Type;

	public Image m_BG;
	public Image m_Icon;
	public Image m_Fill;

	[Header("Only for multipliers")]
	public Sprite m_MultiplierIcon1;
	public Sprite m_MultiplierIcon2;
	public Sprite m_MultiplierIcon3;

	private Powerup m_Powerup;

	void Start()
	{
		Singleton<GameManager>.Instance.m_Player.m_PowerupInventory.OnPowerupAdded += OnInventoryPowerupAdded;
	}

	void Update()
	{
		float l_Progress = 0f;

		if (m_Powerup != null)
		{
			if (m_Powerup.RemainingTime > 0)
			{
				// For example, 3 seconds left of a 10 second duration gives a fill of 0.3; no
				// powerup or no time left gives 0.
				l_Progress = m_Powerup.RemainingTime / m_Powerup.m_Duration;
			}
		}

		m_Fill.fillAmount = l_Progress;
	}

	private void OnInventoryPowerupAdded(Powerup i_Powerup)
	{
		if (i_Powerup.m_UniqueName == m_Type)
		{
			// A second powerup of the same type that arrives while one is tracked is ignored.
			if (m_Powerup == null)
			{
				//Multiplier
				if (m_Type == PowerupType.CoinMultiplier)
				{
					ChangeMultiplierIcon();
				}

				m_Powerup = i_Powerup;
				m_Powerup.OnEnd += OnPowerupRemoved;

				m_BG.enabled = true;
				m_Icon.enabled = true;
				m_Fill.enabled = true;
			}
		}
	}

	private void OnPowerupRemoved(Powerup i_Powerup)
	{
		// If the powerup ends while the game is over or paused, the clock keeps it and stays
		// shown.
		if (Singleton<GameManager>.Instance.GameEnded == false && Singleton<GameManager>.Instance.GamePaused == false)
		{
			m_Powerup.OnEnd -= OnPowerupRemoved;
			m_Powerup = null;

			m_BG.enabled = false;
			m_Icon.enabled = false;
			m_Fill.enabled = false;
		}
	}

	private void ChangeMultiplierIcon()
	{
		//Get the multiplier power up index
		int l_CurrentUpgradeIndex =  Singleton<PowerupManager>.Instance.GetLatestUpgradePowerupIndex(PowerupType.CoinMultiplier);

		//Set the icon depending on the index
		if (l_CurrentUpgradeIndex == 0)
		{
			m_Icon.sprite = m_MultiplierIcon1;
		}
		else if (l_CurrentUpgradeIndex == 1)
		{
			m_Icon.sprite = m_MultiplierIcon2;
		}
		else if (l_CurrentUpgradeIndex == 2)
		{
			m_Icon.sprite = m_MultiplierIcon3;
		}
	}
}
