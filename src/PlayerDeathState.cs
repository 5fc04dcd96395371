/*
 * Death state: each physics step zeroes horizontal velocity, keeps the vertical velocity, and
 * eases the player to face the slope at a fixed rate of 30.
 */
using UnityEngine;
using RenneVan;
public class PlayerDeathState : State
{
    private Player m_Player;

    public PlayerDeathState(MonoBehaviour i_Owner) : base(i_Owner)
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
        m_Player.SetVelocity(0.0f, m_Player.m_Rigidbody.velocity.y);
        m_Player.SmoothFaceSlope(30);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    public override void OnExit()
    {
        base.OnExit();
    }
}
