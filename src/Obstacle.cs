using UnityEngine;

/// <summary>
/// Something the player runs into: a rock, a log, a cabin. Running into it bumps the player; an
/// invincible player breaks it instead, when it can be destroyed, and it goes back to the pool.
/// </summary>
public class Obstacle : InteractiveElement
{
    public bool bDestroyOnBump = true;
    public GameObject m_BreakFX;

    public virtual void OnTriggerEnter2D(Collider2D i_Collider)
    {
        Player player = i_Collider.GetComponentInParent<Player>();
        if (player != null)
        {
            if (player.m_InvincibleBumps > 0 || player.m_ParmanentInvincibility)
            {
                OnPlayerBump();
            }
            player.Bump();
        }
    }

    /// <summary>Hit by an invincible player: breaks when it can be destroyed.</summary>
    public void OnPlayerBump()
    {
        if (bDestroyOnBump)
        {
            GameObject fx = PoolManager.Instance.GetObjectForType(m_BreakFX.name, false);
            fx.transform.position = transform.position;
            Remove();
        }
    }
}
