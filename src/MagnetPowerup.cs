/*
 * Magnet powerup. While active, the player's coin attraction distance is m_AttractionDistance. On
 * End it goes back to the player's base attraction, with activation, loop and deactivation sounds
 * around it.
 */
using UnityEngine;
using RenneVan;

public class MagnetPowerup : Powerup
{
    [Header("Magnet Powerup")]
    public float m_AttractionDistance = 1.0f;

    public override void Begin()
    {
        base.Begin();
        Singleton<AudioManager>.Instance.Play(AudioID_Global.game_powerup_magnet_activated, null);
        Singleton<AudioManager>.Instance.Play(AudioID_Global.game_powerup_magnet_ongoing, null);
        m_Owner.GetComponent<Player>().m_CoinAttractionDistance = m_AttractionDistance;
    }

    public override void End()
    {
        base.End();
        Singleton<AudioManager>.Instance.Play(AudioID_Global.game_powerup_magnet_deactivated, null);
        Singleton<AudioManager>.Instance.Stop(AudioID_Global.game_powerup_magnet_ongoing);
        Player l_Player = m_Owner.GetComponent<Player>();
        // The value is restored from m_BaseCoinAttraction rather than from a saved copy, so
        // anything else that changed the distance during the effect is overwritten.
        l_Player.m_CoinAttractionDistance = l_Player.m_BaseCoinAttraction;
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
        // Guarded, because the audio singleton can be absent while objects are being destroyed.
        if (Singleton<AudioManager>.Exists())
        {
            Singleton<AudioManager>.Instance.Stop(AudioID_Global.game_powerup_magnet_ongoing);
        }
    }
}
