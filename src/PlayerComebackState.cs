using UnityEngine;
using RenneVan;
/// <summary>
/// Turns the fish back to the slope after a crash or bump, then returns to SLIDE.
/// </summary>
public class PlayerComebackState : State
{
    private Player m_Player;
    private float m_Timer = 0.0f;
    private bool m_FirstFrame = true;

    public PlayerComebackState(MonoBehaviour i_Owner) : base(i_Owner)
    {
        m_Player = i_Owner as Player;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        m_Timer = 0;
        m_FirstFrame = true;
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        // Horizontal speed is held while gravity keeps driving the vertical speed.
        m_Player.SetVelocity(m_Player.CurrentSpeed, m_Player.m_Rigidbody.velocity.y);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        m_Timer += Time.deltaTime;

        // Si on se retourne suite à un crash, on attend un peu avant de se replacer.
        if (m_Player.m_CurrentVehicule.m_UniqueID == VehiculeType.Default)
        {
            // The snap starts on the second frame, but the timer counts from entry, so SLIDE follows
            // m_CrashComebackTime seconds after entering.
            if (!m_FirstFrame)
            {
                m_Player.FaceSlope();
                if (m_Timer >= m_Player.m_CrashComebackTime)
                {
                    m_Player.m_SM.SetState((int)Player.States.SLIDE);
                }
            }
        }
        // Sinon, on se replace plus doucement
        else
        {
            // Other vehicles turn gradually and leave as soon as they face the slope, with no time
            // limit.
            m_Player.SmoothFaceSlope(m_Player.m_GetUpSpeed);
            if (m_Player.IsFacingSlope())
            {
                m_Player.m_SM.SetState((int)Player.States.SLIDE);

            }
        }
        m_FirstFrame = false;
    }


    public override void OnExit()
    {
        base.OnExit();
    }
}
