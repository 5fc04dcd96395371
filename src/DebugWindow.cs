/*
 * Shows stage, player speed, world part and score each frame once the HUD window is found; until
 * then every frame asks the window manager for it again.
 */
using TMPro;
using UnityEngine;

public class DebugWindow : DRAVATRO_LayerWindow.Window
{
    public TextMeshProUGUI m_Stage;
    public TextMeshProUGUI m_Speed;
    public TextMeshProUGUI m_PartID;
    public TextMeshProUGUI m_Score;

    private HUDWindow m_HUD;

    protected override void Update()
    {
        base.Update();
        if (m_HUD != null)
        {
            m_Stage.text = Singleton<GameManager>.Instance.CurrentStage.ToString();
            m_Speed.text = Singleton<GameManager>.Instance.m_Player.CurrentSpeed.ToString();
            m_PartID.text = LevelManager.Instance.m_CurrentWorldPart.ToString();
            m_Score.text = Singleton<ScoreManager>.Instance.mCurrentScore.ToString();
        }
        else
        {
            // The cast yields null when no HUDWindow is open, so the lookup is retried next frame.
            m_HUD = Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.GetWindow(DaltaZo.WindowID.ID.HUDWindow) as HUDWindow;
        }
    }
}
