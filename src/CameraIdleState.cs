/*
 * Idle camera state: each update it eases zoom and position toward the player or goal, and it
 * switches to the danger state when the boulder is close under the conditions below.
 */
using UnityEngine;

public class CameraIdleState : State
{
    private GameCamera m_Camera = null;

    public CameraIdleState(MonoBehaviour i_Owner)
    : base(i_Owner)
    {
        //Internal reference to the character as child
        m_Camera = Owner as GameCamera;
    }

    public override void OnEnter()
    {
        base.OnEnter();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        UpdateZoom();
        UpdateMove();

        float distPlayerBoulder = m_Camera.GetPlayerBoulderDifference();
        // Danger view is entered only when the boulder is close, the game is running, the player
        // is not jumping and no second chance is being offered.
        if(distPlayerBoulder <= m_Camera.m_DangerModeDistance  && !GameManager.Instance.GameEnded 
            && m_Camera.m_Player.m_SM.CurrentState != (int)Player.States.JUMP 
            && !GameManager.Instance.m_AskingForSecondChance)
        {
            m_Camera.EnterDanger();
        }
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    public void UpdateMove()
    {
        Vector3 goalPos = m_Camera.m_Goal.transform.position;
        // The adapted position is used only when the camera follows the player, and the camera
        // keeps its own z.
        if (m_Camera.m_Goal == m_Camera.m_Player.gameObject)
        {
            goalPos = m_Camera.GetAdaptedPosition();
            goalPos = new Vector3(goalPos.x, goalPos.y, m_Camera.transform.position.z);
        }
        m_Camera.SmoothMove(goalPos);
    }

    public void UpdateZoom()
    {
        float _actualValue = m_Camera.m_Camera.orthographicSize;
        float _goalValue = m_Camera.DefaultZoom;

        // Zoom widens by the ground distance only once that distance reaches m_MinHeight, capped
        // by m_MaxZoom. For example, DefaultZoom 10 and distance 5, with a minimum height of 3 and
        // a maximum of 14, give min(15, 14) = 14.
        if(m_Camera.m_Player.GroundFront.m_DistanceFromPlayer >= m_Camera.m_MinHeight)
            _goalValue = m_Camera.DefaultZoom + m_Camera.m_Player.GroundFront.m_DistanceFromPlayer;

        float value = Mathf.Min(_goalValue, m_Camera.m_MaxZoom);

        m_Camera.ChangeZoom(Mathf.Lerp(_actualValue, value, m_Camera.m_ZoomSpeed * Time.deltaTime));

    }
}
