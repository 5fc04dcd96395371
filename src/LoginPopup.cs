/*
 * Show adds the window through WindowManager, fetches that same window and stores the two
 * callbacks and the remember flag on it before the first page is drawn. m_Page then decides which
 * request OnClick_Submit sends. Every server request is handed one of the private response
 * methods, which either show an error text, built through ErrorKey, or move to another page with
 * ShowPage. Register and login answers share OnSignedIn, which differs only in the flag passed to
 * the success callback. The question and answer ids chosen in the drop-downs travel with the
 * register, validate and reset requests.
 */
using System;
using System.Collections.Generic;
using DaltaZo;
using DRAVATRO_LayerWindow;
using TMPro;

/// <summary>
/// Signs in to the online account with a user name and a password. Success calls back, then closes;
/// a refusal shows the server's error; cancelling (or Back) calls back, then closes. Its other pages
/// register a new account (signed in as a sign-in is) and reset a forgotten password (the user name,
/// secret question and answer first, then the new password twice).
/// </summary>
public class LoginPopup : Window
{
    private enum Page { Login, Register, ForgotPassword, RetrievePassword }

    public TextMeshProUGUI m_Title;
    public TextMeshProUGUI m_UserName;
    public TextMeshProUGUI m_Password;
    public TextMeshProUGUI m_ConfirmPassword;
    public TextMeshProUGUI m_Question;
    public TextMeshProUGUI m_Answer;
    public TextMeshProUGUI m_Error;

    private Action<bool> m_OnSuccess;
    private Action m_OnCancel;
    private bool m_Remember;
    private Page m_Page;
    private DropdownItem[] m_Questions;
    private DropdownItem[] m_Answers;
    private int m_QuestionId;
    private int m_AnswerId;

    /// <summary>Opens the popup; i_Remember is where "keep me logged in" starts.</summary>
    public static void Show(Action<bool> i_OnSuccess, Action i_OnCancel, bool i_Remember)
    {
        WindowManager.Instance.AddWindow(WindowID.ID.LoginPopup);
        LoginPopup popup = WindowManager.Instance.GetWindow(WindowID.ID.LoginPopup) as LoginPopup;
        popup.m_OnSuccess = i_OnSuccess;
        popup.m_OnCancel = i_OnCancel;
        popup.m_Remember = i_Remember;
        popup.ShowPage(Page.Login);
    }

    private void ShowPage(Page i_Page)
    {
        m_Page = i_Page;
        // The title key is built from the page's name, so Page.Register looks up
        // "id_Login_Title_Register"; a key with no string shows the key itself.
        m_Title.text = LocalizationManager.Instance.GetString("id_Login_Title_" + i_Page);
        // The user name is not cleared here, so a name typed on one page carries over to the
        // register, forgot and reset pages.
        m_Error.text = string.Empty;
        m_Password.text = string.Empty;
        m_ConfirmPassword.text = string.Empty;
        m_Question.text = string.Empty;
        m_Answer.text = string.Empty;
        if (i_Page == Page.Register || i_Page == Page.ForgotPassword)
        {
            // The questions are fetched again each time either page opens. Selecting index 0 picks
            // the first question and then its first answer, so both lists must hold at least one
            // item.
            m_Questions = PhotonManager.Instance.GetQuestions();
            OnSelect_Question(0);
        }
    }

    public void OnEdit_UserName(string i_Text)
    {
        m_UserName.text = i_Text;
    }

    public void OnEdit_Password(string i_Text)
    {
        m_Password.text = i_Text;
    }

    public void OnEdit_ConfirmPassword(string i_Text)
    {
        m_ConfirmPassword.text = i_Text;
    }

    /// <summary>"Keep me logged in": the account signs in again on the next start.</summary>
    public void OnToggle_KeepLoggedIn(bool i_On)
    {
        m_Remember = i_On;
    }

    /// <summary>The secret question's drop-down: its answers are those of the chosen question.</summary>
    public void OnSelect_Question(int i_Index)
    {
        m_QuestionId = m_Questions[i_Index].m_Id;
        m_Question.text = m_Questions[i_Index].m_Text;
        m_Answers = PhotonManager.Instance.GetAnswers(m_QuestionId);
        // A new question always brings its own answer list, with the first answer selected.
        OnSelect_Answer(0);
    }

    public void OnSelect_Answer(int i_Index)
    {
        m_AnswerId = m_Answers[i_Index].m_Id;
        m_Answer.text = m_Answers[i_Index].m_Text;
    }

    public void OnClick_Login()
    {
        m_Error.text = string.Empty;
        // The answer arrives later through OnLoginResponse.
        PhotonManager.Instance.SendLoginRequest(m_UserName.text, m_Password.text, OnLoginResponse);
    }

    /// <summary>"Not a member? Join": the register page, with a user name that nobody has yet.</summary>
    public void OnClick_Join()
    {
        ShowPage(Page.Register);
        // The name comes back asynchronously; if the player has typed one meanwhile, a successful
        // response replaces it.
        PhotonManager.Instance.SendGetRandomNameRequest(OnRandomNameResponse);
    }

    public void OnClick_AlreadyAMember()
    {
        ShowPage(Page.Login);
    }

    public void OnClick_ForgotPassword()
    {
        ShowPage(Page.ForgotPassword);
    }

    /// <summary>Registers, checks the secret answer, or sets the new password, as the page asks.</summary>
    public void OnClick_Submit()
    {
        m_Error.text = string.Empty;
        if (m_Page == Page.Register)
        {
            PhotonManager.Instance.SendRegisterRequest(m_UserName.text, m_Password.text, m_QuestionId, m_AnswerId, OnRegisterResponse);
        }
        else if (m_Page == Page.ForgotPassword)
        {
            PhotonManager.Instance.SendValidateUserRequest(m_UserName.text, m_QuestionId, m_AnswerId, OnValidateResponse);
        }
        else if (m_Password.text != m_ConfirmPassword.text)
        {
            m_Error.text = LocalizationManager.Instance.GetString(LocID.id_Login_RetrievePassword_PasswordMustMatch);
        }
        else
        {
            PhotonManager.Instance.SendResetPasswordRequest(m_UserName.text, m_Password.text, m_QuestionId, m_AnswerId, OnResetResponse);
        }
    }

    private void OnRandomNameResponse(bool i_Success, int i_ErrorCode, Dictionary<string, object> i_Data)
    {
        if (i_Success)
        {
            // A failed request leaves the user name field as it was.
            m_UserName.text = (string)i_Data["UserName"];
        }
    }

    private void OnValidateResponse(bool i_Success, int i_ErrorCode, Dictionary<string, object> i_Data)
    {
        if (!i_Success)
        {
            m_Error.text = LocalizationManager.Instance.GetString(LocID.id_Login_RetrievePassword_InvalidUser);
            return;
        }
        // ShowPage clears the question and answer texts but not m_QuestionId and m_AnswerId, so
        // the reset request sends the ids validated on the previous page.
        ShowPage(Page.RetrievePassword);
    }

    private void OnResetResponse(bool i_Success, int i_ErrorCode, Dictionary<string, object> i_Data)
    {
        if (!i_Success)
        {
            m_Error.text = LocalizationManager.Instance.GetString(ErrorKey(i_ErrorCode));
            return;
        }
        // The password fields are cleared by ShowPage, so the new password must be typed again to
        // sign in.
        ShowPage(Page.Login);
    }

    private void OnRegisterResponse(bool i_Success, int i_ErrorCode, Dictionary<string, object> i_Data)
    {
        OnSignedIn(i_Success, i_ErrorCode, i_Data, true);
    }

    private void OnLoginResponse(bool i_Success, int i_ErrorCode, Dictionary<string, object> i_Data)
    {
        OnSignedIn(i_Success, i_ErrorCode, i_Data, false);
    }

    private void OnSignedIn(bool i_Success, int i_ErrorCode, Dictionary<string, object> i_Data, bool i_NewUser)
    {
        if (!i_Success)
        {
            m_Error.text = LocalizationManager.Instance.GetString(ErrorKey(i_ErrorCode));
            return;
        }

        // The badges come as one comma-separated string under "Total", so "a,b" gives two aliases
        // and an empty or null string gives null.
        Dictionary<string, object> badges = (Dictionary<string, object>)i_Data["Badges"];
        string total = (string)badges["Total"];
        string[] aliases = string.IsNullOrEmpty(total) ? null : total.Split(',');
        // The password sent is the one still in the field, read before Close; m_OnSuccess then
        // runs after the window has closed.
        PhotonManager.Instance.OnLogin((string)i_Data["UserName"], m_Password.text, (string)i_Data["UserToken"], aliases, m_Remember);
        Close();
        if (m_OnSuccess != null)
        {
            m_OnSuccess(i_NewUser);
        }
    }

    private static string ErrorKey(int i_ErrorCode)
    {
        // For example, 465 gives "id_PhotonError_465", 408 gives the timeout string, 503 the
        // server string, and 404 the unknown one.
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
        // The window closes before the cancel callback runs, with no callback when none was given.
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
