/*
 * Jump sub-state for a backward tilt, with the z angle from 180 up to 360 degrees. Each frame it
 * tilts the player further back by the deviation speed unless a backflip is under way. After a
 * counted backflip it fires the flip effect once, when the angle leaves the crash window. It hands
 * over to FRONTDEVIATION once the angle drops below 180.
 */
using UnityEngine;
using RenneVan;
public class BackDeviationState : SubState
{
    private PlayerJumpState m_JumpState;
    private bool m_Backflipped = false;

    public BackDeviationState(State i_Owner) : base(i_Owner)
    {
        m_JumpState = Owner as PlayerJumpState;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        Player l_Player = m_JumpState.Owner.GetComponent<Player>();
        float l_Angle = l_Player.transform.rotation.eulerAngles.z;
        // Entering at or below 205 degrees, just past the 180 boundary, counts one backflip for
        // the current jump; e.g. entering at 190 raises the count by one.
        if (l_Angle <= 205.0f)
        {
            m_JumpState.m_BackflipCount += 1;
            m_Backflipped = true;
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        Player l_Player = m_JumpState.Owner.GetComponent<Player>();
        float l_Angle = l_Player.transform.rotation.eulerAngles.z;

        // The sum is checked so the manual tilt never carries the angle past 360, where Euler z
        // wraps back to 0; e.g. at 355 with speed 10 no step is taken.
        if (!m_JumpState.m_IsBackflipping && l_Angle + l_Player.m_DeviationSpeed < 360.0f)
        {
            l_Player.Rotate(l_Player.m_DeviationSpeed);
        }
        if (m_Backflipped)
        {
            // Fires once per counted backflip, as soon as the angle falls outside the range from
            // m_CrashAngleStart to m_CrashAngleEnd.
            if (l_Angle < l_Player.m_CrashAngleStart || l_Angle > l_Player.m_CrashAngleEnd)
            {
                l_Player.m_CurrentVehicule.ActivateFlipFX(m_JumpState.m_BackflipCount);
                m_Backflipped = false;
            }
        }
        // Parfois, la rotation dépasse 360
        float l_NewAngle = l_Player.transform.rotation.eulerAngles.z;

        if (l_NewAngle < 180.0f)
        {
            m_JumpState.m_SM.SetState((int)PlayerJumpState.States.FRONTDEVIATION);
        }
    }


    public override void OnExit()
    {
        base.OnExit();
        m_Backflipped = false;
    }
}
