using System;
using DRAVATRO_StateMachine;
using UnityEngine;

/// <summary>
/// The run's camera: the intro from the boulder to the player, then following the player, and the
/// danger view while the boulder is close. It runs after everything has moved, in LateUpdate.
/// </summary>
public class GameCamera : MonoBehaviour
{
    public enum ECameraState
    {
        eIntro,
        eIdle,
        eDanger,
    }

    public Camera m_Camera;
    public Player m_Player;
    public GameObject m_Goal;
    public StateMachine m_SM = new StateMachine();

    public Action OnDangerEnter;
    public Action OnDangerExit;

    public bool m_FocusPlayer = true;
    public float m_MoveSpeed = 5f;
    public float m_ViewOffsetX = 8f;
    public float m_ViewOffsetY = 2f;
    public float m_DangerModeDistance = 20f;
    public float m_DangerView = 0.3f;
    public float m_DangerViewY = 0.3f;
    public float m_NormalViewY = 0.5f;
    public float m_PlayerTooHighY = 0.8f;
    public float m_IntroMaxProgress = 1f;
    public float m_MaxDangerZoom = 14f;
    public float m_MaxZoom = 16f;
    public float m_MinHeight = 2f;
    public float m_ZoomSpeed = 1f;
    public float m_PlayerOffsetX = 0f;
    public float m_PlayerOffsetY = 0f;

    private float m_DefaultZoom;
    private State[] m_States = new State[3];

    public float DefaultZoom
    {
        get { return m_DefaultZoom; }
    }

    private void Awake()
    {
        m_DefaultZoom = m_Camera.orthographicSize;

        m_States[(int)ECameraState.eIntro] = new CameraIntroState(this);
        m_States[(int)ECameraState.eIdle] = new CameraIdleState(this);
        m_States[(int)ECameraState.eDanger] = new CameraDangerState(this);
        for (int i = 0; i < m_States.Length; i++)
        {
            m_SM.AddState(i);
            m_SM.AddCallback(i, StateMachine.CallbackType.LOAD, m_States[i].OnEnter);
            m_SM.AddCallback(i, StateMachine.CallbackType.UPDATE, m_States[i].OnUpdate);
            m_SM.AddCallback(i, StateMachine.CallbackType.UNLOAD, m_States[i].OnExit);
        }
    }

    private void LateUpdate()
    {
        m_SM.OnUpdate();
    }

    public void StartIntro()
    {
        ((CameraIntroState)m_States[(int)ECameraState.eIntro]).Start();
        m_SM.SetState((int)ECameraState.eIntro);
    }

    public void EnterDanger()
    {
        m_SM.SetState((int)ECameraState.eDanger);
    }

    /// <summary>Back to following the player, when in danger view.</summary>
    public void ExitDanger()
    {
        if (m_SM.CurrentState == (int)ECameraState.eDanger || m_SM.NextState == (int)ECameraState.eDanger)
        {
            m_SM.SetState((int)ECameraState.eIdle);
        }
    }

    public void ChangeZoom(float i_Value)
    {
        m_Camera.orthographicSize = i_Value;
    }

    public void SmoothMove(Vector3 i_Goal)
    {
        transform.position = Vector3.Lerp(transform.position, i_Goal, m_MoveSpeed * Time.deltaTime);
    }

    /// <summary>Ahead of and above the player; while the player is not the focus, the height stays.</summary>
    public Vector3 GetAdaptedPosition()
    {
        Vector3 player = m_Player.transform.position;
        float y = m_FocusPlayer ? player.y + m_ViewOffsetY : transform.position.y;
        return new Vector3(player.x + m_ViewOffsetX, y, transform.position.z);
    }

    /// <summary>How far the player is ahead of the boulder; very far when there is none.</summary>
    public float GetPlayerBoulderDifference()
    {
        Boulder boulder = GameManager.Instance.m_BoulderManager.m_Boulder;
        if (boulder == null || !boulder.gameObject.activeInHierarchy)
        {
            return float.MaxValue;
        }
        return m_Player.transform.position.x - boulder.transform.position.x;
    }
}
