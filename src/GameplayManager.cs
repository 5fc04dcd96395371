/*
 * Keeps a GameplayManager alive across scene loads by setting the don't-destroy flag before the
 * base Awake runs, and calls IntroScreen from Start.
 */
using UnityEngine;

public class GameplayManager : Singleton<GameplayManager>
{
    public bool m_win;

    public override void Awake()
    {
        Singleton<GameplayManager>.m_DontDestroyOnLoad = true;
        base.Awake();
    }

    // Use this for initialization
    void Start()
    {
        IntroScreen();
    }

    void IntroScreen()
    {
    }

    public void OutroScreen(DaltaZo.WindowID.ID _NextScreen)
    {
    }
}
