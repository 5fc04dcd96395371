/*
 * Back stores the main menu as the next screen and closes; WindowClosed then opens that screen
 * unless it is None.
 */
using DaltaZo;
using UnityEngine;

public class CreditsWindow : DRAVATRO_LayerWindow.Window
{
    private WindowID.ID oNextScreen;

    public void OnClick_Back()
    {
        oNextScreen = WindowID.ID.MainMenuWindow;
        Close(false);
    }

    protected override void WindowClosed()
    {
        Close(false);

        // None means nothing opens after the credits.
        if (oNextScreen != WindowID.ID.None)
        {
            Singleton<DRAVATRO_LayerWindow.WindowManager>.Instance.AddWindow(oNextScreen);
        }
    }
}
