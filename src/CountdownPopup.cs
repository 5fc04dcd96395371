/*
 * Start sets the time left to m_Duration and shows its first whole second. Each Update takes off
 * the frame's time and shows the count again. Once the time has run out, it plays the end sound,
 * reactivates the HUD window if one is open, unpauses the game and closes.
 */
using DaltaZo;
using DRAVATRO_LayerWindow;
using RenneVan;
using TMPro;
using UnityEngine;

/// <summary>
/// Counts down before the run goes on, then shows the HUD, unpauses the run and closes.
/// </summary>
public class CountdownPopup : Window
{
    public TextMeshProUGUI m_Count;
    public float m_Duration = 3f;

    private float m_Remaining;
    private int m_Shown;

    private void Start()
    {
        m_Remaining = m_Duration;
        Show();
    }

    protected override void Update()
    {
        base.Update();
        if (IsClosed)
        {
            return;
        }

        m_Remaining -= Time.deltaTime;
        if (m_Remaining > 0f)
        {
            Show();
        }
        else
        {
            AudioManager.Instance.Play(AudioID_Global.game_countdown_end);
            Window hud = WindowManager.Instance.GetWindow(WindowID.ID.HUDWindow);
            if (hud != null)
            {
                hud.gameObject.SetActive(true);
            }
            GameManager.Instance.GamePaused = false;
            Close();
        }
    }

    private void Show()
    {
        // Rounding up shows 2.4 s as "3", and the tick sound plays only when the number changes,
        // so with m_Duration 3 it shows and sounds 3, 2 and 1 once each.
        int count = Mathf.CeilToInt(m_Remaining);
        if (count != m_Shown)
        {
            m_Shown = count;
            m_Count.text = count.ToString();
            AudioManager.Instance.Play(AudioID_Global.game_countdown);
        }
    }

    public override bool OnBackButton()
    {
        return true;
    }
}
