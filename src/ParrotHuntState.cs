/*
 * Each physics step, turns and flies the parrot at hunt speed toward a point 3 units right of and
 * 1 below the player. Drops back to IDLE once the player is dead or flying.
 */
using UnityEngine;

public class ParrotHuntState : State
{
    /// <summary>
    /// Set by Parrot before this state is entered, and read on every step.
    /// </summary>
    public Player m_Player;
    private Parrot m_Parrot;

    public ParrotHuntState(MonoBehaviour i_Owner) : base(i_Owner)
    {
        m_Parrot = Owner as Parrot;
    }
    public override void OnEnter()
    {
        base.OnEnter();
    }
    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        if (m_Player.m_SM.CurrentState != (int)Player.States.DEAD &&
            m_Player.m_SM.CurrentState != (int)Player.States.FLY)
        {
            Rotate();
            Move();
        }
        else
        {
            m_Parrot.m_SM.SetState((int)Parrot.States.IDLE);
        }
    }
    public override void OnExit()
    {
        base.OnExit();
    }
    private void Rotate()
    {
        Vector3 playerPos = m_Player.transform.position;
        Vector3 wantedPos = new Vector3(playerPos.x + 3f, playerPos.y - 1f, playerPos.z);
        Vector2 normal = wantedPos - m_Parrot.transform.position;

        // Measures the angle of the reversed direction from up and subtracts 90. A target straight
        // ahead gives 0, one above gives 90 and one below gives -90.
        float angle = Vector2.Angle(Vector2.up, -normal) - 90;

        m_Parrot.SmoothRotateTo(Quaternion.Euler(0f, 0f, angle), m_Parrot.m_BaseRotationSpeed);
    }
    private void Move()
    {
        Vector3 playerPos = m_Player.transform.position;
        Vector3 wantedPos = new Vector3(playerPos.x + 3f, playerPos.y - 1f, playerPos.z);

        // Velocity is the unit direction times hunt speed: an offset of (3, 4) with speed 20 gives
        // (12, 16).
        Vector2 normal = (wantedPos - m_Parrot.transform.position).normalized;

        float xVelocity = normal.x * m_Parrot.m_HuntSpeed;
        float yVelocity = normal.y * m_Parrot.m_HuntSpeed;

        m_Parrot.SetVelocity(xVelocity, yVelocity);
    }
}
