/*
 * Jump sub-state for a forward tilt, with the z angle below 180. Unless a backflip is under way,
 * it turns the player back toward 0 by the deviation speed each frame, never past 0. It switches
 * to BACKDEVIATION once the angle reaches 180 or more.
 */
using UnityEngine;
using RenneVan;

public class FrontDeviationState : SubState
{
    private PlayerJumpState m_JumpState;

    public FrontDeviationState(State i_Owner) : base(i_Owner)
    {
        m_JumpState = Owner as PlayerJumpState;
    }

    public override void OnEnter()
    {
        base.OnEnter();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        Player l_Player = m_JumpState.Owner.GetComponent<Player>();

        // Action de faire un tour par avant
        if (!m_JumpState.m_IsBackflipping)
	    {
		    // A step that would cross 0 is skipped, because the angle would wrap to near 360; e.g.
		    // at 3 degrees with speed 5 the result would be 358.
		    if (l_Player.transform.rotation.eulerAngles.z - l_Player.m_DeviationSpeed > 0.0f)
		    {
			    l_Player.Rotate(-l_Player.m_DeviationSpeed);
		    }
	    }
        // Parfois, la rotation dépasse 360
        float l_Angle = l_Player.transform.rotation.eulerAngles.z;
	    if (l_Angle >= 180.0f)
	    {
		    m_JumpState.m_SM.SetState((int)PlayerJumpState.States.BACKDEVIATION);
	    }
    }

    public override void OnExit()
    {
        base.OnExit();
    }
}
