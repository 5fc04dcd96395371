/*
 * Relays a player's ground contacts on a pooled obstacle: landings are reported until the player
 * first leaves it, then only exits are reported until PoolOnDestroy clears both flags.
 */
using UnityEngine;

public class ObstacleGroundTrigger : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public void PoolOnDestroy()
	{
		this.m_Landed = false;
		this.m_Exit = false;
	}

	public void OnCollisionEnter2D(Collision2D _collider)
	{
		Player player = _collider.gameObject.GetComponentInParent<Player>();
		if (player != null && !this.m_Landed)
		{
			player.OnLandingCollision(base.gameObject);
		}
	}

	public void OnCollisionExit2D(Collision2D _collider)
	{
		Player player = _collider.gameObject.GetComponentInParent<Player>();
		if (player != null && !this.m_Exit)
		{
			this.m_Landed = true;
			player.OnLandingExit(base.gameObject);
		}
	}

	private bool m_Landed;

	private bool m_Exit;
}
