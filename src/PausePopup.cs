using DaltaZo;
using DRAVATRO_LayerWindow;

/// <summary>
/// Pauses the run while open. Resuming brings the HUD back and counts down; quitting leaves the run for
/// the main menu through the loading screen.
/// </summary>
public class PausePopup : Window
{
    private void Start()
    {
        GameManager.Instance.GamePaused = true;
    }

    public void OnClick_Resume()
    {
        Close();
        Window hud = WindowManager.Instance.GetWindow(WindowID.ID.HUDWindow);
        if (hud != null)
        {
            hud.gameObject.SetActive(true);
        }
        WindowManager.Instance.AddWindow(WindowID.ID.CountdownPopup);
    }

    public void OnClick_Quit()
    {
        Close();
        // The run's power-ups end with it, as they do when the run ends, before the HUD's clocks go.
        GameManager.Instance.m_Player.m_PowerupInventory.RemoveAllPowerup();
        WindowManager.Instance.RemoveWindow(WindowID.ID.HUDWindow);
        LoadingWindow.m_NextScene = SceneID.ID.ApplicationLauncher;
        LoadingWindow.m_NextWindow = WindowID.ID.MainMenuWindow;
        WindowManager.Instance.AddWindow(WindowID.ID.LoadingWindow);
    }

    public override bool OnBackButton()
    {
        OnClick_Resume();
        return true;
    }
}
