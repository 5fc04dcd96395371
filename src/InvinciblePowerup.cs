/*
 * Shield powerup. Begin plays the activation and looping sounds and gives the player
 * m_BumpsAllowed invincible bumps. End plays the deactivation sound, stops the loop and sets the
 * bumps back to 0.
 */
using UnityEngine;
using RenneVan;
public class InvinciblePowerup : Powerup
{
    private bool m_Done = false;

    [Header("Invincible Powerup")]
    public int m_BumpsAllowed = 1;

    public override void Begin()
    {
        base.Begin();
        Singleton<AudioManager>.Instance.Play(AudioID_Global.game_powerup_shield_activated, null);
        Singleton<AudioManager>.Instance.Play(AudioID_Global.game_powerup_shield_ongoing, null);
        m_Owner.GetComponent<Player>().m_InvincibleBumps = m_BumpsAllowed;
    }

    /// <summary>
    /// Calling base.Update keeps the duration timer running; m_Done latches once the player's bumps
    /// reach 0.
    /// </summary>
    protected void Update()
    {
        base.Update();

        if (m_Owner.GetComponent<Player>().m_InvincibleBumps <= 0 && !m_Done)
        {
            m_Done = true;
        }
    }

    public override void End()
    {
        base.End();
        Singleton<AudioManager>.Instance.Play(AudioID_Global.game_powerup_shield_deactivated, null);
        Singleton<AudioManager>.Instance.Stop(AudioID_Global.game_powerup_shield_ongoing);
        m_Owner.GetComponent<Player>().m_InvincibleBumps = 0;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // The audio singleton can be absent during teardown, so it is checked before the loop is
        // stopped.
        if (Singleton<AudioManager>.Exists())
        {
            Singleton<AudioManager>.Instance.Stop(AudioID_Global.game_powerup_shield_ongoing);
        }
    }
}
