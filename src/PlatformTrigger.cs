/*
 * Reports a player's landing at most once per enable or pool cycle, and only when the first
 * contact point lies below half a unit above the player's position. The exit is likewise reported
 * once, and OnEnable and PoolOnDestroy both clear the flags.
 */
using UnityEngine;

public class PlatformTrigger : MonoBehaviour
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

	public void OnEnable()
	{
		this.m_Landed = false;
		this.m_Exit = false;
	}

	public void OnCollisionEnter2D(Collision2D _collider)
	{
		Player player = _collider.gameObject.GetComponentInParent<Player>();
		if (player != null && !this.m_Landed && _collider.contacts[0].point.y < player.transform.position.y + 0.5f)
		{
			this.m_Landed = true;
			player.OnLandingCollision(base.gameObject);
		}
	}

	public void OnCollisionExit2D(Collision2D _collider)
	{
		Player player = _collider.gameObject.GetComponentInParent<Player>();
		if (player != null && !this.m_Exit)
		{
			this.m_Exit = true;
			player.OnLandingExit(base.gameObject);
		}
	}

	private bool m_Landed;

	private bool m_Exit;
}
