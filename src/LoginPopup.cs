using System;
using System.Collections.Generic;
using DaltaZo;
using DRAVATRO_LayerWindow;
using TMPro;

/// <summary>
/// Signs in to the online account with a user name and a password. Success calls back, then closes;
/// a refusal shows the server's error; cancelling (or Back) calls back, then closes.
/// </summary>
public class LoginPopup : Window
{
    public TextMeshProUGUI m_UserName;
    public TextMeshProUGUI m_Password;
    public TextMeshProUGUI m_Error;

    private Action<bool> m_OnSuccess;
    private Action m_OnCancel;
    private bool m_Remember;

    /// <summary>Opens the popup; i_Remember keeps the account signed in on the next start.</summary>
    public static void Show(Action<bool> i_OnSuccess, Action i_OnCancel, bool i_Remember)
    {
        WindowManager.Instance.AddWindow(WindowID.ID.LoginPopup);
        LoginPopup popup = WindowManager.Instance.GetWindow(WindowID.ID.LoginPopup) as LoginPopup;
        popup.m_OnSuccess = i_OnSuccess;
        popup.m_OnCancel = i_OnCancel;
        popup.m_Remember = i_Remember;
    }

    public void OnEdit_UserName(string i_Text)
    {
        m_UserName.text = i_Text;
    }

    public void OnEdit_Password(string i_Text)
    {
        m_Password.text = i_Text;
    }

    public void OnClick_Login()
    {
        m_Error.text = string.Empty;
        PhotonManager.Instance.SendLoginRequest(m_UserName.text, m_Password.text, OnLoginResponse);
    }

    private void OnLoginResponse(bool i_Success, int i_ErrorCode, Dictionary<string, object> i_Data)
    {
        if (!i_Success)
        {
            m_Error.text = LocalizationManager.Instance.GetString(ErrorKey(i_ErrorCode));
            return;
        }

        Dictionary<string, object> badges = (Dictionary<string, object>)i_Data["Badges"];
        string total = (string)badges["Total"];
        string[] aliases = string.IsNullOrEmpty(total) ? null : total.Split(',');
        PhotonManager.Instance.OnLogin((string)i_Data["UserName"], m_Password.text, (string)i_Data["UserToken"], aliases, m_Remember);
        Close();
        if (m_OnSuccess != null)
        {
            m_OnSuccess(false);
        }
    }

    private static string ErrorKey(int i_ErrorCode)
    {
        if (i_ErrorCode >= 462 && i_ErrorCode <= 472)
        {
            return "id_PhotonError_" + i_ErrorCode;
        }
        if (i_ErrorCode == 408)
        {
            return LocID.id_PhotonError_Timeout.ToString();
        }
        return i_ErrorCode >= 500 ? LocID.id_PhotonError_Server.ToString() : LocID.id_PhotonError_Unknown.ToString();
    }

    public void OnClick_Cancel()
    {
        Close();
        if (m_OnCancel != null)
        {
            m_OnCancel();
        }
    }

    public override bool OnBackButton()
    {
        OnClick_Cancel();
        return true;
    }
}
