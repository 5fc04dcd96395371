/*
 * Player state while a parrot carries the player. Each physics step turns a unit direction vector
 * toward the goal, with 1 climbing and -1 diving, and clamps its vertical part. The player then
 * moves and rotates along that vector, and its vertical part goes to the parrot's animator. Each
 * frame the parrot is kept in CARRY, and the state returns to JUMP once the parrot's max duration
 * passes or the ground lies beyond its max height. Exit releases the player and sets its speed
 * from the last direction.
 */
using UnityEngine;
using RenneVan;
public class PlayerFlyState : State
{
    /// <summary>
    /// Has to be assigned before entry, since every update uses it; OnExit clears it.
    /// </summary>
    public Parrot m_Flyer;
    private Player m_Player;
    private float m_Timer = 0.0f;

    private int m_GoalDirection = -1;
    private Vector2 m_Direction = Vector2.zero;

    /// <summary>
    /// True from entry until the first SetGoalDirection call; while true, a climb becomes a dive
    /// once the direction's y exceeds m_HighBoostRotation.
    /// </summary>
    private bool m_HighBoost = true;
    public bool HighBoost
    {
        get { return m_HighBoost; }
    }

    public PlayerFlyState(MonoBehaviour i_Owner)
        : base(i_Owner)
    {
        m_Player = i_Owner as Player;
    }

    // ------------------------------------------------------------ 
    // ON ENTER - called once when this state starts being used
    public override void OnEnter()
    {
        base.OnEnter();
        m_Timer = 0.0f;
        m_Direction = new Vector2(1.0f, 0.0f);
        m_GoalDirection = 1;
        m_HighBoost = true;
    }

    // ------------------------------------------------------------ 
    // ON FIXED UPDATE - called in sync with the physics engine

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        UpdateDirection();

        Rotate();
        Move();
        m_Flyer.m_Animator.SetFloat("UP", m_Direction.y);
    }

    // ------------------------------------------------------------ 
    // ON UPDATE - called every frame while state is active

    public override void OnUpdate()
    {
        base.OnUpdate(); 
        m_Timer += Time.deltaTime;

        if (m_Flyer.m_SM.CurrentState != (int)Parrot.States.CARRY)
        {
            m_Flyer.m_SM.SetState((int)Parrot.States.CARRY);
        }

        if (m_Timer >= m_Flyer.m_MaxDuration || m_Player.GroundBelow.m_DistanceFromPlayer > m_Flyer.m_MaxHeight)
        {
            StopFlying();
        }
    }

    // ------------------------------------------------------------ 
    // ON EXIT - called once when this state stops being used
    public override void OnExit()
    {
        base.OnExit();
        m_Flyer.ReleasePlayer();
        m_Flyer = null;
        // The ground speed comes from the final heading; e.g. leaving at direction (0.8, 0.6) with
        // a base speed of 10 gives a speed of 8.
        m_Player.CurrentSpeed = m_Player.m_BaseSpeed * m_Direction.x;
        
        m_Player.m_CurrentVehicule.StopFlying();
        Singleton<TutorialManager>.Instance.OnStopFlying();
    }

    public void SetGoalDirection(int i_Goal)
    {
        m_GoalDirection = i_Goal;
        m_HighBoost = false;
    }

    private void UpdateDirection()
    {
        float l_RotationSpeed = m_Flyer.m_CarryDescentRotationSpeed;
        if (m_GoalDirection == 1)
        {
            l_RotationSpeed = m_Flyer.m_CarryAscensionRotationSpeed;
        }

        float l_RotationFromDirection = m_GoalDirection * l_RotationSpeed;

        // A positive angle turns the vector counterclockwise, which is upward while heading right,
        // so the goal's sign decides climb or dive.
        m_Direction = Quaternion.Euler(new Vector3(0.0f, 0.0f, l_RotationFromDirection)) * m_Direction;

        // Si le parrot boost fort et qu'il atteint le plafond, il redescent brusquement.
        if (m_HighBoost)
        {
            if (m_Direction.y > m_Flyer.m_HighBoostRotation)
            {
                SetGoalDirection(-1);
            }
        }

        // Si le parrot atteint sont axe maximal, on ajuste ses angles pour ne pas tomber dans le vide.
        if (m_Direction.y > m_Flyer.m_MaxUpRotationFactor)
        {
            m_Direction.y = m_Flyer.m_MaxUpRotationFactor;
            // x is recomputed so the vector stays unit length; e.g. capping y at 0.6 gives x =
            // 0.8.
            m_Direction.x = Mathf.Sqrt(1.0f - Mathf.Pow(m_Direction.y, 2f));
        }
        if (m_Direction.y < -m_Flyer.m_MaxDownRotationFactor)
        {
            m_Direction.y = -m_Flyer.m_MaxDownRotationFactor;
            m_Direction.x = Mathf.Sqrt(1.0f - Mathf.Pow(m_Flyer.m_MaxDownRotationFactor, 2f));
        }
    }

    private void Move()
    {
        // x is floored at m_MinCarrySpeedFactor, so even a steep climb or dive keeps moving
        // forward.
        float l_MoveX = Mathf.Max(m_Flyer.m_MinCarrySpeedFactor, m_Direction.x) * m_Flyer.m_CarrySpeed;
        float l_MoveY = m_Direction.y * m_Flyer.m_CarrySpeed;

        m_Player.SetVelocity(l_MoveX, l_MoveY);
        m_Player.CurrentSpeed = l_MoveX;
    }

    private void Rotate()
    {
        float l_RotationSpeed = m_Flyer.m_CarryVisualDescentRotationSpeed;

        if (m_GoalDirection == 1)
        {
            l_RotationSpeed = m_Flyer.m_CarryVisualAscensionRotationSpeed;
        }

        // Vector2.Angle is unsigned, from 0 to 180. For (1, 0) the angle is 90, minus 90 gives 0,
        // which is level. For (0.6, 0.8) it is about 143.1, giving a nose-up tilt of about 53
        // degrees.
        float angle = Vector2.Angle(Vector2.up, -m_Direction) - 90.0f;
        m_Player.SmoothRotateTo(Quaternion.Euler(0.0f, 0.0f, angle), l_RotationSpeed);
    }

    public void StopFlying()
    {
        m_Player.m_SM.SetState((int)Player.States.JUMP);
    }
}
