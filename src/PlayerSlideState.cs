/*
 * Ground state: it accelerates, keeps horizontal velocity at the current speed and eases the
 * player toward the slope angle. StartJump applies an upward impulse of m_JumpForce and switches
 * to JUMP.
 */
using UnityEngine;
using RenneVan;
public class PlayerSlideState : State
{
    private Player m_Player;

    public PlayerSlideState(MonoBehaviour i_Owner) : base(i_Owner)
    {
        m_Player = i_Owner as Player;       
    }

    public override void OnEnter()
    {
        base.OnEnter();
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        // Acceleration is applied here and again in OnUpdate, so it accumulates on both the
        // physics and the frame clock.
        m_Player.SmoothAcceleration(m_Player.m_AccelerationSpeed);
        m_Player.SetVelocity(m_Player.CurrentSpeed, m_Player.m_Rigidbody.velocity.y);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        m_Player.SmoothAcceleration(m_Player.m_AccelerationSpeed);
        m_Player.SmoothFaceSlope(m_Player.m_BalanceSpeed);
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    public void StartJump()
    {
        float l_X = 0.0f;
        float l_Y = m_Player.m_JumpForce;
        Vector2 l_Impetus = new Vector2(l_X, l_Y);
        m_Player.Jump(l_Impetus);
        m_Player.m_SM.SetState((int)Player.States.JUMP);
    }
}
