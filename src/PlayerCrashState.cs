/*
 * Player state after a crash or bump. On entry it tells the powerup inventory about the crash.
 * Each frame it slows the player by m_CrashSpeed, and each physics step keeps the horizontal
 * velocity at the current speed. The player spins over only in CRASH mode. Once speed drops below
 * 1 it moves to RECOVER.
 */
using UnityEngine;
using RenneVan;
public class PlayerCrashState : State
{
    private Player m_Player;
    public static int CRASH = 0;
    public static int BUMP = 1;
    /// <summary>
    /// Set by the caller before entry and reset to CRASH on exit, so each bump has to set BUMP
    /// again.
    /// </summary>
    public int m_Mode = CRASH;

    public PlayerCrashState(MonoBehaviour i_Owner) : base(i_Owner)
    {
        m_Player = i_Owner as Player;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        m_Player.m_PowerupInventory.OnCrash();
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        m_Player.SetVelocity(m_Player.CurrentSpeed, m_Player.m_Rigidbody.velocity.y);
        if (m_Mode == CRASH)
            Rotate();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        m_Player.SmoothDecceleration(m_Player.m_CrashSpeed);
        if (m_Player.CurrentSpeed < 1.0f)
        {
            m_Player.m_SM.SetState((int)Player.States.RECOVER);
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        m_Mode = CRASH;
    }

    /// <summary>
    /// Rotates the fish in clockwise from left to right
    /// </summary>
    private void Rotate()
    {
        // Adding 180 to the slope angle aims the player upside down relative to the slope; e.g. a
        // slope angle of -20 gives a target of 160.
        float l_RotationDirection = m_Player.GetSlopeAngle() + 180.0f;
        m_Player.SmoothRotateTo(Quaternion.Euler(0, 0, l_RotationDirection), m_Player.m_CrashRotationSpeed);
    }
}
