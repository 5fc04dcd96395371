/*
 * Each physics step, either climbs diagonally or follows the ground below at the offset height
 * while matching its slope, depending on which ground probes hit.
 */
using UnityEngine;

public class ParrotIdleState : State
{
    private Parrot m_Parrot;

    public ParrotIdleState(MonoBehaviour i_Owner) : base(i_Owner)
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

        // Climbs when underground is sighted ahead and the ray below hits exactly one of ground or
        // underground. Equal speeds on both axes give a 45 degree path while the body tilts to 30.
        if ((m_Parrot.m_UndergroundSight.m_Position != Vector2.zero && m_Parrot.m_Underground.m_Position == Vector2.zero && m_Parrot.m_GroundBelow.m_Position != Vector2.zero) ||
           (m_Parrot.m_UndergroundSight.m_Position != Vector2.zero && m_Parrot.m_Underground.m_Position != Vector2.zero && m_Parrot.m_GroundBelow.m_Position == Vector2.zero))
        {
            m_Parrot.SetVelocity(m_Parrot.m_BaseSpeed, m_Parrot.m_BaseSpeed);
            m_Parrot.SmoothRotateTo(Quaternion.Euler(0f, 0f, 30f), m_Parrot.m_BaseRotationSpeed);
        }
        else
        {
            m_Parrot.OffsetMove(m_Parrot.m_GroundOffset, m_Parrot.m_BaseSpeed);
            m_Parrot.SmoothFaceSlope(m_Parrot.m_BaseRotationSpeed);
        }
    }

    public override void OnExit()
    {
        base.OnExit();
    }

}
