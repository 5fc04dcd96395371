/*
 * Intro camera state that opens on the boulder and pans to the player. OnEnter pins the camera on
 * the boulder. Once Start has been called and one second has passed, the view moves from the
 * boulder toward the player as progression grows with frame time. When progression reaches
 * m_IntroMaxProgress, the camera switches to idle, and leaving this state tells the GameManager
 * the boulder intro is done.
 */
using UnityEngine;

public class CameraIntroState : State
{
    private GameCamera m_Camera = null;

    private bool m_Started = false;
    private float m_Progression = 0;
    private float m_Timer = 0;

    //Variable Calculated on Update
    private Vector2 boulderPosition = Vector2.zero;
    public CameraIntroState(MonoBehaviour i_Owner) : base(i_Owner)
    {
        //Internal reference to the character as child
        m_Camera = Owner as GameCamera;
    }
    public override void OnEnter()
    {
        base.OnEnter();

        m_Progression = 0.0f;
        m_Timer = 0.0f;
        if (GameManager.Instance.m_BoulderManager.m_Boulder!= null)
        {
            boulderPosition = GameManager.Instance.m_BoulderManager.m_Boulder.transform.position;
        }
        // The offsets record the boulder relative to the player, and boulderPosition keeps its
        // last value, zero at first, when there is no boulder.
        m_Camera.m_PlayerOffsetX = boulderPosition.x - m_Camera.m_Player.transform.position.x;
        m_Camera.m_PlayerOffsetY = m_Camera.m_Player.transform.position.y - boulderPosition.y;
        m_Camera.transform.position = new Vector3(boulderPosition.x, boulderPosition.y, m_Camera.transform.position.z);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        UpdateZoom();
        UpdateMove();

        m_Timer += Time.deltaTime;

        if (m_Progression >= m_Camera.m_IntroMaxProgress)
        {
            m_Camera.m_SM.SetState((int)GameCamera.ECameraState.eIdle);
        }
    }
    public override void OnExit()
    {
        base.OnExit();
        GameManager.Instance.IntroBoulderDone();
    }
    public void Start()
    {
        m_Started = true;
    }

    public void UpdateMove()
    {
        if(GameManager.Instance.m_BoulderManager.m_Boulder != null)
        {
            boulderPosition = GameManager.Instance.m_BoulderManager.m_Boulder.transform.position;
        }

        // Until both conditions hold, the camera stays pinned on the boulder and the offsets are
        // refreshed each frame.
        if(m_Started && m_Timer >= 1.0f)
        {
            Vector2 _playerPos = m_Camera.m_Player.transform.position;


            m_Progression = m_Progression + Time.deltaTime;
            // Progression divided by 20 is the blend from boulder to player, so at a progression
            // of 5 the target sits a quarter of the way.
            float x = boulderPosition.x + ((_playerPos.x - boulderPosition.x)) * (m_Progression / 20.0f);
            float y = boulderPosition.y + ((_playerPos.y - boulderPosition.y)) * (m_Progression / 20.0f);
            m_Camera.SmoothMove( new Vector3(x, y, m_Camera.transform.position.z));
        }
        else
        {
            m_Camera.m_PlayerOffsetX = boulderPosition.x - m_Camera.m_Player.transform.position.x;
            m_Camera.m_PlayerOffsetY = m_Camera.m_Player.transform.position.y - boulderPosition.y;
            m_Camera.transform.position = new Vector3(boulderPosition.x, boulderPosition.y, m_Camera.transform.position.z);
        }
    }

    public void UpdateZoom()
    {
        float _actualValue = m_Camera.m_Camera.orthographicSize;
        float _goalValue = m_Camera.DefaultZoom + m_Camera.m_Player.GroundFront.m_DistanceFromPlayer;
        // The lerp factor is frame time, so each frame the zoom closes a small share of the gap
        // toward DefaultZoom plus the ground distance.
        m_Camera.ChangeZoom(Mathf.Lerp(_actualValue, _goalValue, 1.0f * Time.deltaTime));
    }
}
