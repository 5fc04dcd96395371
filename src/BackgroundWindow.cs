using DaltaZo;
using UnityEngine;
using UnityEngine.UI;

public class BackgroundWindow : DRAVATRO_LayerWindow.Window
{
    private WindowID.ID m_NextScreen;

    protected override void Awake()
    {
        base.Awake();
        // Kept alive across scene loads so the background stays up between scenes.
        DontDestroyOnLoad(gameObject);
    }
    public void FadeIn(WindowID.ID _NextScreen)
    {
        m_NextScreen = _NextScreen;
    }

    protected override void WindowClosed()
    {
    }

    protected override void WindowOpened()
    {
        // FadeIn must run before opening to choose the follow-up window. None opens only the
        // background.
        if (m_NextScreen != WindowID.ID.None)
        {
            Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.AddWindow(m_NextScreen);
        }
    }
}
