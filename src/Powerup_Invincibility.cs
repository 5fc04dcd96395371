/*
 * When a collider under a Player enters, this spawns the pooled collect effect here and grants
 * Invincible to the game manager's player. Remove runs on every trigger entry, player or not.
 */
using RenneVan;
using UnityEngine;

public class Powerup_Invincibility : InteractiveElement
{
	[Header("FX")]
	public GameObject m_CollectFX;

	public void OnTriggerEnter2D(Collider2D _collider)
	{
		Player player = _collider.GetComponentInParent<Player>();

		if (player != null)
		{
			GameObject CollectFX = PoolManager.Instance.GetObjectForType(m_CollectFX.name);
			CollectFX.transform.position = this.transform.position;
			CollectFX.transform.localScale = Vector3.one;

			GameManager.Instance.m_Player.m_PowerupInventory.AddPowerup(PowerupType.Invincible);
		}

		Remove();
	}
}
