using System;
using DRAVATRO_LayerWindow;

/// <summary>
/// Signs in to the online account.
/// </summary>
public class LoginPopup : Window
{
    public static void Show(Action<bool> i_OnSuccess, Action i_OnCancel, bool i_IsRegister)
    {
        throw new NotImplementedException();
    }
}
