/*
 * Airborne player state that runs its own two-state machine for forward and backward tilt
 * alongside the jump physics. Entering resets the backflip count and delay timer, starts in
 * FRONTDEVIATION and makes the vehicle jump. Physics steps slow the player more the further it is
 * tilted from level, and they trigger the vehicle's fall and high-fall reactions while descending.
 * Frame updates drive the sub-machine and accelerate, and BackFlip works only once m_BackflipDelay
 * has passed. The sub-states read and write m_BackflipCount, m_IsBackflipping and m_SM directly.
 */
using UnityEngine;
using RenneVan;
using DRAVATRO_StateMachine;

public class PlayerJumpState : State
{
    public enum States
    {
        FRONTDEVIATION, BACKDEVIATION,
    }

    private Player m_Player;

    /// <summary>
    /// Raised by BackDeviationState and passed to the flip effect; reset only in OnEnter, so it
    /// counts backflips per jump.
    /// </summary>
    public int m_BackflipCount = 0;
    public bool m_IsBackflipping = false;
    private float m_Timer = 0.0f;
    private bool m_CanBackflip = false;

    /// <summary>
    /// Only OnUpdate reaches the sub-machine; the sub-states get no physics-step callbacks.
    /// </summary>
    public StateMachine m_SM = new StateMachine();
    SubState[] m_States = new SubState[2];

    public PlayerJumpState(MonoBehaviour i_Owner) : base(i_Owner)
    {
        m_Player = i_Owner as Player;
        InitSM();
    }

    private void InitSM()
    {
        // Array slots follow the enum values, so one index serves both as the array slot and as
        // the sub-machine's state id.
        m_States[(int)States.FRONTDEVIATION] = new FrontDeviationState(this);
        m_States[(int)States.BACKDEVIATION] = new BackDeviationState(this);

        m_SM.AddState((int)States.FRONTDEVIATION);
        m_SM.AddState((int)States.BACKDEVIATION);

        m_SM.AddCallback((int)States.FRONTDEVIATION, StateMachine.CallbackType.LOAD, m_States[(int)States.FRONTDEVIATION].OnEnter);
        m_SM.AddCallback((int)States.FRONTDEVIATION, StateMachine.CallbackType.UPDATE, m_States[(int)States.FRONTDEVIATION].OnUpdate);
        m_SM.AddCallback((int)States.FRONTDEVIATION, StateMachine.CallbackType.UNLOAD, m_States[(int)States.FRONTDEVIATION].OnExit);

        m_SM.AddCallback((int)States.BACKDEVIATION, StateMachine.CallbackType.LOAD, m_States[(int)States.BACKDEVIATION].OnEnter);
        m_SM.AddCallback((int)States.BACKDEVIATION, StateMachine.CallbackType.UPDATE, m_States[(int)States.BACKDEVIATION].OnUpdate);
        m_SM.AddCallback((int)States.BACKDEVIATION, StateMachine.CallbackType.UNLOAD, m_States[(int)States.BACKDEVIATION].OnExit);

        m_SM.SetState((int)States.FRONTDEVIATION);
    }

    public SubState GetState(int i_State)
    {
        return m_States[i_State];
    }

    public override void OnEnter()
    {
        base.OnEnter();
        m_CanBackflip = false;
        m_Timer = 0.0f;
        m_BackflipCount = 0;

        m_SM.SetState((int)States.FRONTDEVIATION);
        m_Player.m_CurrentVehicule.Jump();
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        float l_Deceleration = GetDeccelerationFromAngle();
        m_Player.SmoothDecceleration(l_Deceleration);
        m_Player.SetVelocity(m_Player.CurrentSpeed, m_Player.m_Rigidbody.velocity.y);

        // Fall is called on every physics step while the vertical velocity is negative, not only
        // on the first.
        if (m_Player.m_Rigidbody.velocity.y < 0.0f)
        {
            m_Player.m_CurrentVehicule.Fall();
        }

        if (m_Player.m_Rigidbody.velocity.y < 0.0f && m_Player.GroundBelow.m_DistanceFromPlayer >= m_Player.m_HighDistance)
        {
            m_Player.m_CurrentVehicule.OnHighFall();
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        m_SM.OnUpdate();

        m_Player.SmoothAcceleration(m_Player.m_AccelerationSpeed);

        // Le joueur doit sauter pour être capable d'un backflip
        m_Timer += Time.deltaTime;
        // Backflips become possible only m_BackflipDelay seconds after the jump begins.
        if (m_Timer >= m_Player.m_BackflipDelay)
        {
            m_CanBackflip = true;
        }
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    /// <summary>
    /// Each call rotates once by CurrentBackflipSpeed; the flag it sets stops both sub-states' own
    /// tilting until StopBackFlip clears it.
    /// </summary>
    public void BackFlip()
    {
        if (m_CanBackflip)
        {
            m_Player.Rotate(m_Player.CurrentBackflipSpeed);
            m_Player.m_CurrentVehicule.Flip();
            Singleton<BadgeManager>.Instance.NotifyReset(BadgeID.ID.ElusiveFish);
            m_IsBackflipping = true;
        }
    }

    public void StopBackFlip()
    {
        m_IsBackflipping = false;
    }

    /// <summary>
    /// The tilt is folded to its distance from level, so 350 and 10 both give 10. E.g. 90 degrees
    /// gives a ratio of 0.5, or half of m_DeccelerationSpeed, and 180 gives the full amount.
    /// </summary>
    private float GetDeccelerationFromAngle()
    {
        float l_Angle = m_Player.transform.rotation.eulerAngles.z;
        
        float l_Decceleration = m_Player.m_DeccelerationSpeed;
         
        float l_Tilt = l_Angle;
        if (l_Tilt >= 180.0f)
        {
            l_Tilt = 360.0f - l_Tilt;
        }
        float l_Ratio = l_Tilt / 180.0f;

        return l_Decceleration * l_Ratio;
        
    }
}
