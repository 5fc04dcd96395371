/*
 * Powerup that, while active, sets the game's coin multiplier to m_CoinsMultiplier and loops its
 * ongoing sound; End puts the multiplier back to 1 and stops the loop.
 */
using UnityEngine;
using RenneVan;

public class CoinMultiplierPowerup : Powerup
{
    [Header("Coin Multiplier Powerup")]
    public float m_CoinsMultiplier = 1.0f;

    public override void Begin()
    {
        base.Begin();
        Singleton<AudioManager>.Instance.Play(AudioID_Global.game_powerup_doublecoins_ongoing, null);

        Singleton<GameManager>.Instance.m_CoinMultiplier = m_CoinsMultiplier;
    }

    public override void End()
    {
        base.End();
        Singleton<AudioManager>.Instance.Stop(AudioID_Global.game_powerup_doublecoins_ongoing);
        Singleton<GameManager>.Instance.m_CoinMultiplier = 1.0f;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // The audio singleton can be absent during teardown, so its presence is checked before the
        // loop is stopped.
        if (Singleton<AudioManager>.Exists())
        {
            Singleton<AudioManager>.Instance.Stop(AudioID_Global.game_powerup_doublecoins_ongoing);
        }
    }
}
