/*
 * Boost powerup with a visible shield. Begin shows the shield, triggers its ON animation and plays
 * the boost sounds. Unless an Invincible powerup is already active, it also grants m_BumpsAllowed
 * invincible bumps. Update triggers OFF once when the bumps run out. End triggers OFF too, stops
 * the loop and clears the bumps, again leaving them alone while Invincible is active.
 */
using UnityEngine;
using RenneVan;
public class LandingPowerup : Powerup
{
    public GameObject m_ShieldGo;
    public Animator m_ShieldAnimator;

    private bool m_Done = false; // On drop le trigger "off";

    [Header("Invincible Powerup")]
    public int m_BumpsAllowed = 1;

    public override void Begin()
    {
        base.Begin();
        // Reset on each Begin, so an instance reused from the pool can trigger OFF again when its
        // bumps run out.
        m_Done = false;
        m_ShieldGo.SetActive(true);
        m_ShieldAnimator.SetTrigger("ON");
        Singleton<AudioManager>.Instance.Play(AudioID_Global.game_powerup_boost_activated, null);
        Singleton<AudioManager>.Instance.Play(AudioID_Global.game_powerup_boost_ongoing, null);

        // Si le joueur est déjà invincible, on ne change rien si c'est le cas
        if(!Singleton<GameManager>.Instance.m_Player.m_PowerupInventory.IsPowerUpActive(PowerupType.Invincible))
            m_Owner.GetComponent<Player>().m_InvincibleBumps = m_BumpsAllowed;
    }

    protected void Update()
    {
        base.Update();

        if (m_Owner.GetComponent<Player>().m_InvincibleBumps <= 0 && !m_Done)
        {
            m_ShieldAnimator.SetTrigger("OFF");
            m_Done = true;
        }

    }

    public override void End()
    {
        base.End();
        // OFF is triggered here even if Update already fired it when the bumps ran out.
        m_ShieldAnimator.SetTrigger("OFF");
        Singleton<AudioManager>.Instance.Play(AudioID_Global.game_powerup_boost_deactivated, null);
        Singleton<AudioManager>.Instance.Stop(AudioID_Global.game_powerup_boost_ongoing);

        // Si le joueur est déjà invincible, on ne change rien si c'est le cas
        if (!Singleton<GameManager>.Instance.m_Player.m_PowerupInventory.IsPowerUpActive(PowerupType.Invincible))
            m_Owner.GetComponent<Player>().m_InvincibleBumps = 0;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        if (Singleton<AudioManager>.Exists())
        {
            Singleton<AudioManager>.Instance.Stop(AudioID_Global.game_powerup_boost_ongoing);
        }
    }
}
