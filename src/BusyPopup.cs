/*
 * Shows a spinning loading ring through static Show and Hide calls, adding a window only when
 * m_Visible is not already set. Hide marks the popup ready to hide. The open window then closes
 * once it has stayed ready for longer than DISPLAY_TIME, and a Show in the meantime cancels that.
 */
using UnityEngine.UI;
using DRAVATRO_LayerWindow;
using DaltaZo;
using UnityEngine;


public class BusyPopup : Window
{
    #region Properties
    private const float DISPLAY_TIME = 0.5f;
    private static bool m_ReadyToHide = false;

    private static bool m_Visible = false;

    public RectTransform m_LoadingRing;

    public float m_Duration = 1f;

    private float m_Rotation = 0;
    private float m_RotationIncrement;
    private float m_DisplayTime = 0f;
    #endregion

    #region Methods

    private void Start()
    {
        //Compute the rotation increment, per second, for one turn per m_Duration
        m_RotationIncrement = 360f / m_Duration;
        m_DisplayTime = 0f;
    }

    protected override void Update()
    {
        base.Update();

        // With m_Duration 1 the ring turns 360 degrees per second. m_Rotation keeps growing
        // without wrapping.
        m_Rotation += m_RotationIncrement * Time.deltaTime;

        m_LoadingRing.rotation = Quaternion.Euler(0, 0, m_Rotation);

        if(m_ReadyToHide == true)
        {
            m_DisplayTime += Time.deltaTime;
            if (m_DisplayTime > DISPLAY_TIME)
            {
                m_Visible = false;
                Close();
            }
        }
        else
        {
            // Resetting here restarts the half-second wait if Show cancels a pending hide.
            m_DisplayTime = 0f;
        }
    }

    public static void Show()
    {
        m_ReadyToHide = false;

        if (m_Visible == false )
        {
            WindowManager.Instance.AddWindow(WindowID.ID.BusyPopup);
        }

        m_Visible = true;
    }

    public static void Hide(bool instant = true)
    {
        //Force hide if instant is set to true since we can't use the close animation in this case
        if(instant == true && m_Visible == true)
        {
            // Clearing m_Visible now lets a Show made before this window closes add a new
            // BusyPopup window.
            m_Visible = false;
        }

        m_ReadyToHide = true;
    }

    public static void SetVisible(bool isVisible, bool instantHide = true)
    {
        if (isVisible)
        {
            Show();
        }
        else
        {
            Hide(instantHide);
        }
    }

    public override bool OnBackButton()
    {
        // Back presses return true without closing the popup.
        return true;
    }
    #endregion
}
