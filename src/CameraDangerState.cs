using UnityEngine;

/// <summary>
/// Camera state used while the boulder is within m_DangerModeDistance. Zoom follows the
/// player-boulder gap, and the player is held at fixed screen fractions.
/// </summary>
public class CameraDangerState : State
{
    private GameCamera m_Camera = null;

    //Variable Calculated on Update
    Vector2 boulderPosition = Vector2.zero;

    public CameraDangerState(MonoBehaviour i_Owner) : base(i_Owner)
    {
        //Internal reference to the character as child
        m_Camera = Owner as GameCamera;
    }
    public override void OnEnter()
    {
        base.OnEnter();

        if (m_Camera.OnDangerEnter != null)
        {
            m_Camera.OnDangerEnter();
        }
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        // Without a boulder, zoom and position are left as they are, but the exit check still
        // runs.
        if (GameManager.Instance.m_BoulderManager.m_Boulder != null)
        {
            boulderPosition = GameManager.Instance.m_BoulderManager.m_Boulder.transform.position;

            // if we lost the boulder we should'nt zoom out with it
            UpdateZoom();
            UpdateMove();
        }
        float distPlayerBoulder = m_Camera.GetPlayerBoulderDifference();

        // Mirrors the idle state's entry test, so a jumping player always leaves danger view.
        if(distPlayerBoulder > m_Camera.m_DangerModeDistance || m_Camera.m_Player.m_SM.CurrentState == (int)Player.States.JUMP)
        {
            m_Camera.ExitDanger();
        }
    }
    public override void OnExit()
    {
        base.OnExit();
        if (m_Camera.OnDangerExit != null)
        {
            m_Camera.OnDangerExit();
        }
    }

    public void UpdateMove()
    {
        Vector2 _playerScreenPos = m_Camera.m_Camera.WorldToScreenPoint(m_Camera.m_Player.transform.position);
        Vector2 _playerFrontScreenPos = m_Camera.m_Camera.WorldToScreenPoint(m_Camera.m_Player.GroundFront.m_Position);


        float _width = m_Camera.m_Camera.pixelWidth;
        float _offsetWidth = _width * m_Camera.m_DangerView;

        // Centres the camera so the player sits m_DangerView of the width from the left edge. With
        // width 1000 and m_DangerView 0.3, the player sits at 300 px.
        float _viewX = _playerScreenPos.x + _width / 2 - _offsetWidth;

        float _height = m_Camera.m_Camera.pixelHeight;
        float _offsetHeight = 0;
        float _viewY = 0;



        //Get Player ScreenPosition on Screen height
        float _playerYOnScreen = _playerScreenPos.y / Screen.height;
        //Get PlayerFront ScreenPosition on screen height
        //we use frontPlayer position as a safe zone to test
        float _playerFrontYOnScreen = _playerFrontScreenPos.y / Screen.height;
        // If the player is higher above the ground ahead than m_PlayerTooHighY - m_NormalViewY of
        // the screen height, the player is framed at m_PlayerTooHighY. Otherwise the ground ahead
        // is framed at m_DangerViewY.
        if(_playerYOnScreen - _playerFrontYOnScreen > m_Camera.m_PlayerTooHighY - m_Camera.m_NormalViewY)
        {
            //Width given a player too high than ground we use this display
            _offsetHeight = _height * m_Camera.m_PlayerTooHighY;
            _viewY = _playerScreenPos.y + _height / 2 - _offsetHeight;
        }
        else
        {
            //Height given ground too high then player we use this offset
            _offsetHeight = _height * m_Camera.m_DangerViewY;
            _viewY = _playerFrontScreenPos.y + _height / 2f - _offsetHeight;
        }

        Vector2 _view = m_Camera.m_Camera.ScreenToWorldPoint(new Vector2(_viewX, _viewY));
        Vector3 _final = new Vector3(_view.x, _view.y, m_Camera.transform.position.z);

        m_Camera.SmoothMove(_final);
    }
    public void UpdateZoom()
    {
        Vector2 playerPos = m_Camera.m_Player.transform.position;

        float distPlayerBoulder = playerPos.x - boulderPosition.x;

        float ZoomMax = m_Camera.m_DangerModeDistance;
        float ZoomMin = m_Camera.DefaultZoom;

        // Linear in the gap: a gap of 0 gives DefaultZoom and a gap of m_DangerModeDistance gives
        // m_MaxDangerZoom. With 10, 20 and distance 50, a gap of 25 gives 15.
        float goalZoom = ZoomMin + (m_Camera.m_MaxDangerZoom - ZoomMin) * (distPlayerBoulder / ZoomMax);
        float value = Mathf.Lerp(m_Camera.m_Camera.orthographicSize, goalZoom, m_Camera.m_ZoomSpeed * Time.deltaTime);
        // The clamp keeps the lerped size between DefaultZoom and m_MaxDangerZoom.
        value = Mathf.Clamp(value, m_Camera.DefaultZoom, m_Camera.m_MaxDangerZoom);

        m_Camera.ChangeZoom(value);
    }
}
