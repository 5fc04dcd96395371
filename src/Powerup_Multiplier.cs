/*
 * A collectible that grants CoinMultiplier when a collider under a Player enters its trigger,
 * after spawning the pooled collect effect at its position. Remove runs on every trigger entry.
 */
using RenneVan;
using UnityEngine;

public class Powerup_Multiplier : InteractiveElement
{
	public SpriteRenderer m_Icon;

	[Header("FX")]
	public GameObject m_CollectFX;

	/// <summary>
	/// Each time it's taken from the pool, the icon shows the picture of the latest unlocked
	/// CoinMultiplier upgrade.
	/// </summary>
	public override void PoolOnStart()
	{
		base.PoolOnStart();

		int multiplierIndex = PowerupManager.Instance.GetLatestUpgradePowerupIndex(PowerupType.CoinMultiplier);
		m_Icon.sprite = PowerupManager.Instance.GetUpgradeData(PowerupType.CoinMultiplier, multiplierIndex).m_Picture;
	}

	public void OnTriggerEnter2D(Collider2D _collider)
	{
		Player player = _collider.GetComponentInParent<Player>();

		if (player != null)
		{
			GameObject CollectFX = PoolManager.Instance.GetObjectForType(m_CollectFX.name);
			CollectFX.transform.position = this.transform.position;
			CollectFX.transform.localScale = Vector3.one;

			GameManager.Instance.m_Player.m_PowerupInventory.AddPowerup(PowerupType.CoinMultiplier);
		}

		Remove();
	}
}
