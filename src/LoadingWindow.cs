/*
 * Runs a timed loading screen. Callers set the static m_NextScene and m_NextWindow before opening
 * it. WindowIdle starts the scene load once near the beginning and advances the display timer only
 * while no load is running. Once the timer passes m_DisplayTime, it closes, opens the queued
 * window and starts the game intro if a GameManager exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DaltaZo;
using DRAVATRO_LayerWindow;

public class LoadingWindow : Window
{
    //----------------------------------------------------------------------------

    public static SceneID.ID m_NextScene;
    /// <summary>
    /// Static so callers can set it before the window exists. It is reset to None after use so a
    /// later loading screen does not reopen it.
    /// </summary>
    public static WindowID.ID m_NextWindow = WindowID.ID.None;

    //----------------------------------------------------------------------------

    public delegate void OnClosedEvent();
    public OnClosedEvent OnClosed;

    public static AsyncOperation m_AsyncOperation;

    private float m_Timer;
    private float m_DisplayTime = 2.0f;

    //----------------------------------------------------------------------------

    private void Start ()
    {
        m_Timer = 0.0f;
    }

    //----------------------------------------------------------------------------

    protected override void WindowIdle()
    {
        // The timer freezes while an async load is in progress, so the screen stays up for at
        // least m_DisplayTime of time with no load running.
        if ( (m_AsyncOperation == null) || m_AsyncOperation.isDone)
        {
            m_Timer += Time.deltaTime;
        }

        if (m_Timer > m_DisplayTime)
        {
            Close(false);
            if (m_NextWindow != WindowID.ID.None)
            {
                WindowManager.Instance.AddWindow(m_NextWindow);
                m_NextWindow = WindowID.ID.None;
            }

            if (GameManager.Exists())
            {
                GameManager.Instance.StartIntro();
            }
        }

        if ((m_AsyncOperation == null) || m_AsyncOperation.isDone)
        {
            if (m_NextScene != SceneID.ID.None)
            {
                const float loadingTime = 0.05f;

                // With m_DisplayTime 2 the load may start while m_Timer is at most 1.05. On the
                // first idle frames the timer is near 0, so loading begins almost at once.
                if (m_Timer - (m_DisplayTime / 2.0f) <= loadingTime)
                {
                    m_AsyncOperation = SceneManager.LoadSceneAsync(m_NextScene.ToString());
                    // Clearing the scene ensures LoadSceneAsync is called only once per request.
                    m_NextScene = SceneID.ID.None;
                }
            }
        }
    }

    protected override void WindowClosed()
    {
        base.WindowClosed();
        // Subscribers are notified only after the base close handling has run.
        if (OnClosed != null)
        {
            OnClosed();
        }
    }
}
