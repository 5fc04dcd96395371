using System;
using DRAVATRO_StateMachine;
using UnityEngine;

/// <summary>
/// The run's camera: the intro from the boulder to the player, following the player, and the danger view
/// while the boulder is close.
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
    public float m_DangerModeDistance = 20f;
    public float m_DangerView = 10f;
    public float m_DangerViewY = 2f;
    public float m_NormalViewY = 0f;
    public float m_PlayerTooHighY = 10f;
    public float m_IntroMaxProgress = 1f;
    public float m_MaxDangerZoom = 12f;
    public float m_MaxZoom = 12f;
    public float m_MinHeight = 0f;
    public float m_ZoomSpeed = 1f;
    public float m_PlayerOffsetX = 0f;
    public float m_PlayerOffsetY = 0f;

    public float DefaultZoom
    {
        get { throw new NotImplementedException(); }
    }

    public void StartIntro() { throw new NotImplementedException(); }
    public void EnterDanger() { throw new NotImplementedException(); }
    public void ExitDanger() { throw new NotImplementedException(); }
    public void ChangeZoom(float i_Value) { throw new NotImplementedException(); }
    public void SmoothMove(Vector3 i_Goal) { throw new NotImplementedException(); }
    public Vector3 GetAdaptedPosition() { throw new NotImplementedException(); }
    public float GetPlayerBoulderDifference() { throw new NotImplementedException(); }
}
