/*
 * Talks to a web game server through HTTP form requests. Each reply becomes a success flag, a
 * numeric status code and a dictionary, which are handed to the caller's OnResponse callback.
 * Every Send method builds a WWWForm and starts the SendRequest coroutine, which waits up to
 * m_RequestTimeout seconds, reads the status and body, and reports through SendResponse. The login
 * paths (OnLogin, CheckReconnect, SetCookie) store credentials in the current profile and then
 * request the server save. OnGameLoaded decodes that save, merges it and writes the local save.
 * OnSave does the reverse: it encodes the profile as Base64 and posts it. m_IsLogginIn and
 * m_IsSaving are raised when these flows start and lowered by their completion or failure paths.
 */
using UnityEngine;
using System;
using System.Collections;
using DaltaZo;
using DRAVATRO.MiniJSON;
using System.Collections.Generic;
using System.Xml;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;



public class PhotonManager : Singleton<PhotonManager>
{
    /// <summary>
    /// One selectable security question. m_Id is sent as SecQuestionId and each entry of
    /// m_AnswersId as SecQuestionAnswerId. The localized texts are picked by array position, not by
    /// id.
    /// </summary>
    [Serializable]
    public struct SecretQuestion
    {
        public int m_Id;
        public int[] m_AnswersId;
    }

    #region Variables
    [Tooltip("Add latency to every request (only works in editor)")]
    public bool m_Debug = false;    

    public SecretQuestion[] m_Questions;

    /// <summary>
    /// Set by SetCookie from the result of HtmlSwitchUser. When true, OnGameLoaded wipes the
    /// profile before merging the server save. It is cleared after every load reply.
    /// </summary>
    bool m_ResetSaveOnLogin;
    /// <summary>
    /// Raised when a login or reconnect starts. Lowered by OnGameLoaded, by a failed reconnect or
    /// through the IsLogginIn setter.
    /// </summary>
    bool m_IsLogginIn;
    /// <summary>
    /// Set by OnLogin, or by CheckReconnect when the profile token is unchanged; cleared by
    /// OnDisconnect.
    /// </summary>
    bool m_IsPhotonUser;
    /// <summary>
    /// Profile.Merge reads this through IsGuest to decide whether coins are summed or maxed.
    /// </summary>
    bool m_IsGuest = false;
    bool m_IsSaving;

    /// <summary>
    /// Each flag is set by the first call to SetHostName or SetCookie. That stops the matching
    /// polling coroutine, and later calls to the setter are ignored.
    /// </summary>
    bool m_FoundHostName;
    bool m_FoundCookie;

    /// <summary>
    /// success is true only for status 200. errorCode is the parsed status: 0 when the status text
    /// has no digits, 408 on timeout. data is the parsed body, empty on timeout or for an empty
    /// body.
    /// </summary>
    public delegate void OnResponse(bool success, int errorCode, Dictionary<string, object> data);

    public string m_Host = "http://game-api.example";
    public string m_GameName = "XtremesDream";
    [Tooltip("Maximum time to wait for a request (in seconds)")]
    public float m_RequestTimeout = 10f;

    /// <summary>
    /// Token of the last login. CheckReconnect compares the profile token against it and puts this
    /// placeholder back when they differ.
    /// </summary>
    string m_LastUserToken = "__NONE__";

    #endregion

    #region Public Methods



    /// <summary>
    /// Builds one entry per configured question, pairing its id with text looked up by position.
    /// Index 0 reads id_Login_Question01 and index 1 reads id_Login_Question02.
    /// </summary>
    public DropdownItem[] GetQuestions()
    {
        List<DropdownItem> items = new List<DropdownItem>();

        for (int i = 0; i < m_Questions.Length; i++)
        {
            int id = m_Questions[i].m_Id;
            string text = Singleton<LocalizationManager>.Instance.GetString("id_Login_Question0" + (i + 1));

            items.Add(new DropdownItem(text, id));
        }

        return items.ToArray();
    }

    /// <summary>
    /// Lists the answers of the question whose m_Id matches. Texts are keyed by both positions, so
    /// the second answer of the first question reads id_Login_Question01_Answer02. Returns null
    /// when no question has that id.
    /// </summary>
    public DropdownItem[] GetAnswers(int questionId)
    {
        for (int i = 0; i < m_Questions.Length; i++)
        {
            if (m_Questions[i].m_Id == questionId)
            {
                List<DropdownItem> items = new List<DropdownItem>();

                for (int j = 0; j < m_Questions[i].m_AnswersId.Length; j++)
                {
                    int id = m_Questions[i].m_AnswersId[j];
                    string text = Singleton<LocalizationManager>.Instance.GetString("id_Login_Question0" +
                        (i + 1) + "_Answer0" + (j + 1));

                    items.Add(new DropdownItem(text, id));
                }

                return items.ToArray();
            }
        }

        return null;
    }

    #region Requests

    public void SendRegisterRequest(string username, string password, int question, int answer, OnResponse responseCallback)
    {
        WWWForm requestForm = new WWWForm();

        requestForm.AddField("UserName", username);
        requestForm.AddField("Password", password);
        requestForm.AddField("SecQuestionId", question);
        requestForm.AddField("SecQuestionAnswerId", answer);

        StartCoroutine(SendRequest("/api/user/register", requestForm, responseCallback));
    }


    public void SendLoginRequest(string username, string password, OnResponse responseCallback)
    {
        WWWForm requestForm = new WWWForm();

        requestForm.AddField("UserName", username);
        requestForm.AddField("Password", password);

        StartCoroutine(SendRequest("/api/user/login", requestForm, responseCallback));
    }

    /// <summary>
    /// Badge aliases go as one comma-joined string, so A and B become "A,B". The bool is sent as
    /// "True" or "False".
    /// </summary>
    public void SendUnlockBadgeRequest(string userToken, string[] badgesList, bool inGamePlay, OnResponse responseCallback)
    {
        WWWForm requestForm = new WWWForm();

        requestForm.AddField("UserToken", userToken);
        requestForm.AddField("BadgesToCheck", string.Join(",", badgesList));
        requestForm.AddField("inGamePlay", inGamePlay.ToString());

        StartCoroutine(SendRequest("/api/badge/unlockbadges", requestForm, responseCallback));
    }

    public void SendValidateUserRequest(string username, int question, int answer, OnResponse responseCallback)
    {
        WWWForm requestForm = new WWWForm();

        requestForm.AddField("UserName", username);
        requestForm.AddField("SecQuestionId", question);
        requestForm.AddField("SecQuestionAnswerId", answer);

        StartCoroutine(SendRequest("/api/user/validate", requestForm, responseCallback));
    }

    public void SendResetPasswordRequest(string username, string password, int question, int answer, OnResponse responseCallback)
    {
        WWWForm requestForm = new WWWForm();

        requestForm.AddField("UserName", username);
        requestForm.AddField("Password", password);
        requestForm.AddField("SecQuestionId", question);
        requestForm.AddField("SecQuestionAnswerId", answer);
        
        StartCoroutine(SendRequest("/api/user/ResetPassword", requestForm, responseCallback));
    }

    /// <summary>
    /// With no form, SendRequest builds the WWW without post data, which Unity sends as a GET.
    /// </summary>
    public void SendGetRandomNameRequest(OnResponse responseCallback)
    {
        StartCoroutine(SendRequest("/api/user/GetRandomName", null, responseCallback));
    }

    void SendLoadGameRequest(string userToken, OnResponse responseCallback)
    {
        WWWForm requestForm = new WWWForm();

        requestForm.AddField("UserToken", userToken);
        requestForm.AddField("GameName", m_GameName);

        StartCoroutine(SendRequest("/api/game/loadgame", requestForm, responseCallback));
    }

    /// <summary>
    /// The Base64 profile from WriteGameData goes under Game, the same field OnGameLoaded reads
    /// back.
    /// </summary>
    void SendSaveGameRequest(string userToken, string saveData, OnResponse responseCallback)
    {
        WWWForm requestForm = new WWWForm();

        requestForm.AddField("UserToken", userToken);
        requestForm.AddField("GameName", m_GameName);
        requestForm.AddField("Game", saveData);

        StartCoroutine(SendRequest("/api/game/SaveGame", requestForm, responseCallback));
    }

    /// <summary>
    /// Reports through SendResponse once per request and disposes the WWW afterwards.
    /// </summary>
    IEnumerator SendRequest(string url, WWWForm form, OnResponse responseCallback)
    {
        string fullUrl = m_Host + url;

        WWW www = null;

        if (form != null)
        {
            www = new WWW(fullUrl, form);
        }
        else
        {
            www = new WWW(fullUrl);
        }


        // Elapsed time is summed from scaled Time.deltaTime after each end-of-frame wait. With the
        // default 10 s at 60 fps, that is about 600 frames.
        float t = 0f;
        while (t < m_RequestTimeout && !www.isDone)
        {
            yield return new WaitForEndOfFrame();
            t += Time.deltaTime;
        }



        string statusCode = string.Empty;

        if (t < m_RequestTimeout) //No Timeout
        {
            // Unity exposes the HTTP status line under STATUS, for example "HTTP/1.1 404 Not
            // Found", and the second token "404" is kept. Without that header the WWW error text
            // is used, and a null error later counts as 200.
            if (www.responseHeaders.TryGetValue("STATUS", out statusCode))
            {
                statusCode = statusCode.Split(new char[] { ' ' })[1];
            }
            else
            {
                statusCode = www.error;
            }

            if (m_Debug)
            {
            }

            SendResponse(statusCode, ParseContent(www), responseCallback);
        }
        else //Timeout error
        {
            if (m_Debug)
            {
            }

            // A timeout is reported as 408 with an empty dictionary.
            SendResponse("408", new Dictionary<string, object>(), responseCallback);
        }

        www.Dispose();
    }

    /// <summary>
    /// An empty body, a missing CONTENT-TYPE header or an unhandled type yields an empty
    /// dictionary. JSON bodies are deserialized whole, and XML bodies are flattened.
    /// </summary>
    Dictionary<string, object> ParseContent(WWW www)
    {
        Dictionary<string, object> content = new Dictionary<string, object>();

        if (string.IsNullOrEmpty(www.text))
        {
            return content;
        }

        string contentType;
        if (www.responseHeaders.TryGetValue("CONTENT-TYPE", out contentType))
        {
            if (contentType.IndexOf("application/json") != -1)
            {
                content = (Dictionary<string, object>)Json.Deserialize(www.text);
            }
            else if (contentType.IndexOf("application/xml") != -1)
            {
                try
                {
                    XmlDocument xmlResponse = new XmlDocument();
                    // A null resolver keeps the parser from fetching external resources that the
                    // document references.
                    xmlResponse.XmlResolver = null;

                    xmlResponse.LoadXml(www.text);
                    // The first child of the outer root holds another XML document as text. That
                    // text is parsed again and replaces the outer document.
                    xmlResponse.LoadXml(xmlResponse.DocumentElement.ChildNodes[0].Value);

                    XmlElement root = xmlResponse.DocumentElement;

                    if (root.HasChildNodes)
                    {
                        // Each child of the inner root becomes a key whose value is its inner text
                        // as a string, and a repeated name keeps the last value. A parse error is
                        // swallowed, leaving whatever was added before it.
                        for (int i = 0; i < root.ChildNodes.Count; ++i)
                        {
                            XmlNode item = root.ChildNodes[i];
                            content[item.Name] = item.InnerText;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        return content;
    }

    /// <summary>
    /// Takes the first run of digits from the status text, so "404 Not Found" gives 404. Text with
    /// no digits gives 0, a null status gives 200, and only 200 counts as success.
    /// </summary>
    void SendResponse(string error, Dictionary<string, object> content, OnResponse responseCallback)
    {
        int code = 200;

        if (error != null)
        {
            Match match = Regex.Match(error, "[0-9]+");

            if (!match.Success)
            {
                code = 0;
            }
            else
            {
                code = match.Value.ResultToInt();
            }
        }

        bool success = code == 200;

        if (m_Debug)
        {
        }

        responseCallback(success, code, content);
    }

    string LogContent(Dictionary<string, object> content)
    {
        string logText = "{ ";

        foreach (KeyValuePair<string, object> item in content)
        {
            logText += item.Key + " : " + item.Value + ", ";
        }

        logText += "}";

        return logText;
    }


    #endregion

    #endregion

    #region Login
    #region Reconnection

    /// <summary>
    /// With m_Remember set, logs in again with the stored name and password and continues in
    /// OnReconnectResponse. Otherwise a profile token equal to the last login token keeps the
    /// player marked as signed in.
    /// </summary>
    public void CheckReconnect()
    {
        if (CurrentProfile.m_Remember == true)
        {
            m_IsLogginIn = true;
            SendLoginRequest(CurrentProfile.m_Name, CurrentProfile.m_Password, OnReconnectResponse);
        }
        else if (CurrentProfile.m_UserToken == m_LastUserToken)
        {
            m_IsPhotonUser = true;
        }
        else
        {
            m_LastUserToken = "__NONE__";
        }
    }
    #endregion

    #region Login
    /// <summary>
    /// Stores the login in the current profile and unlocks the given badge aliases. It then
    /// requests the server save, and m_IsLogginIn stays raised until OnGameLoaded handles the
    /// reply.
    /// </summary>
    public void OnLogin(string userName, string password, string userToken, string[] badgesList,
        bool remember = false)
    {
        m_IsLogginIn = true;
        m_IsPhotonUser = true;
        // Evaluated before m_Name is overwritten, so it reflects the profile active before this
        // login.
        m_IsGuest = CurrentProfile.m_Name.Contains("Guest");

        CurrentProfile.m_Name = userName;
        CurrentProfile.m_Password = password;
        CurrentProfile.m_UserToken = userToken;
        CurrentProfile.m_Remember = remember;

        m_LastUserToken = userToken;

        if (badgesList != null)
        {
            Singleton<BadgeManager>.Instance.UnlockBadgesByAlias(badgesList);
        }

        Singleton<PhotonManager>.Instance.SendLoadGameRequest(userToken, OnGameLoaded);
    }

    public void OnDisconnect()
    {
        m_IsPhotonUser = false;
    }
    #endregion
    #endregion

    #region Login Responses

    /// <summary>
    /// On success the reply must hold UserName, UserToken and a Badges object whose Total is a
    /// comma-separated string such as "b1,b2". A missing key throws from the indexer. The stored
    /// password is reused and remember stays on.
    /// </summary>
    void OnReconnectResponse(bool success, int errorCode, Dictionary<string, object> data)
    {
        if (success)
        {
            string userName = (string)data["UserName"];
            string userToken = (string)data["UserToken"];

            Dictionary<string, object> badges = (Dictionary<string, object>)data["Badges"];
            string[] keys = ((string)badges["Total"]).Split(',');

            OnLogin(userName, CurrentProfile.m_Password, userToken, keys, true);
        }
        else
        {
            m_IsLogginIn = false;
            object message;
            data.TryGetValue("Message", out message);
        }
    }

    #endregion

    #region Save Properties

    public bool IsLogginIn
    {
        get { return m_IsLogginIn; }
        set { m_IsLogginIn = value; }
    }

    public bool IsPhotonUser
    {
        get { return m_IsPhotonUser; }
    }

    public bool IsGuest
    {
        get { return m_IsGuest; }
    }

    public bool IsSaving
    {
        get { return m_IsSaving; }
    }

    #endregion

    #region Game Save/Load

    /// <summary>
    /// Read through ProfileManager on every access, so this always reflects the profile current at
    /// that moment.
    /// </summary>
    Profile CurrentProfile
    {
        get { return Singleton<ProfileManager>.Instance.CurrentProfile; }
    }

    void SaveProfile()
    {
        Singleton<SaveGameManager>.Instance.WriteSaveGame(typeof(ProfileManager).ToString());
    }

    /// <summary>
    /// Whatever the outcome, the reset flag is cleared, the local save is written and the login
    /// flag is lowered, in that order.
    /// </summary>
    void OnGameLoaded(bool success, int errorCode, Dictionary<string, object> data)
    {
        if (success)
        {
            // A user switch asked for a reset: the profile is wiped, but token, name and icon are
            // carried across ResetData.
            if (m_ResetSaveOnLogin)
            {
                string userToken = CurrentProfile.m_UserToken;
                string name = CurrentProfile.m_Name;
                int iconId = CurrentProfile.m_IconId;


                Singleton<ProfileManager>.Instance.ResetData();

                CurrentProfile.m_Name = name;
                CurrentProfile.m_Password = "password";
                CurrentProfile.m_UserToken = userToken;
                CurrentProfile.m_IconId = iconId;

            }

            // On success the reply's Game field must be a string; ReadGameData decodes and merges
            // it.
            string gameData = (string)data["Game"];
            ReadGameData(gameData);
        }
        else
        {
            object message;
            data.TryGetValue("Message", out message);
        }

        m_ResetSaveOnLogin = false;
        SaveProfile();
        m_IsLogginIn = false;
    }

    /// <summary>
    /// Reverses WriteGameData: Base64 to bytes, bytes to a Profile, then a merge into the current
    /// profile. Any exception returns false, and a failure before MergeProfile leaves the profile
    /// untouched.
    /// </summary>
    bool ReadGameData(string gameData)
    {
        try
        {
            byte[] bytes = Convert.FromBase64String(gameData);
            MemoryStream memStream = new MemoryStream(bytes);
            using (var reader = new BinaryReader(memStream))
            {
                Profile loadProfile;
                DravatroSerialization.DravatroSerializerClass<Profile>.Read(reader, out loadProfile);

                Singleton<ProfileManager>.Instance.MergeProfile(loadProfile);
            }
        }
        catch (Exception)
        {
            return false;
        }


        return true;
    }



    /// <summary>
    /// m_IsSaving stays true until OnSaveComplete runs. It drops at once if encoding yields nothing
    /// or throws.
    /// </summary>
    public void OnSave()
    {
        m_IsSaving = true;

        try
        {
            string writeData = WriteGameData();

            if (string.IsNullOrEmpty(writeData))
            {
                m_IsSaving = false;
            }
            else
            {

                SendSaveGameRequest(CurrentProfile.m_UserToken, writeData, OnSaveComplete);
            }
        }
        catch (Exception)
        {
            m_IsSaving = false;
        }
    }

    /// <summary>
    /// Uses the binary layout that Profile.ReadBinary expects and returns it as Base64, or null if
    /// writing throws.
    /// </summary>
    string WriteGameData()
    {
        string encodedData = null;

        try
        {
            using (MemoryStream memStream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(memStream))
                {
                    DravatroSerialization.DravatroSerializerClass<Profile>.Write(writer, CurrentProfile);

                    memStream.Seek(0, SeekOrigin.Begin);
                    encodedData = Convert.ToBase64String(memStream.ToArray());
                }
            }
        }
        catch (Exception)
        {
            encodedData = null;
        }

        return encodedData;
    }

    /// <summary>
    /// The save ends here whatever the result; a failed upload is not retried.
    /// </summary>
    void OnSaveComplete(bool success, int errorCode, Dictionary<string, object> data)
    {
        if (!success && data.Count > 0)
        {
        }
        else if (m_Debug)
        {
        }

        m_IsSaving = false;
    }

    #endregion

    public void LoadContext()
    {
    }

    #region Web API
    /// <summary>
    /// Evaluates JavaScript in the hosting page every 0.25 s until SetHostName sets the flag that
    /// ends the loop. FindCookie below polls the same way until SetCookie sets its flag.
    /// </summary>
    IEnumerator FindHostName()
    {
        m_FoundHostName = false;
        while (!m_FoundHostName)
        {
            Application.ExternalEval("PhotonAPI.RequestHostName()");
            yield return new WaitForSeconds(0.25f);
        }
    }

    IEnumerator FindCookie()
    {
        m_FoundCookie = false;
        while (!m_FoundCookie)
        {
            Application.ExternalEval("PhotonAPI.RequestCookie()");
            yield return new WaitForSeconds(0.25f);
        }
    }

    /// <summary>
    /// It replaces m_Host for every later request.
    /// </summary>
    public void SetHostName(string hostName)
    {
        if (!m_FoundHostName)
        {
            m_FoundHostName = true;
            m_Host = hostName;
        }
    }

    public void SetCookie(string data)
    {
        if (!m_FoundCookie)
        {
            m_FoundCookie = true;
            // "UserToken=abc; UserName=Bob" becomes the pairs UserToken=abc and UserName=Bob. A
            // piece without '=' is skipped, and a value keeps only the text before any second '='.
            data = data.Replace("; ", ";");

            Dictionary<string, string> values = new Dictionary<string, string>();
            string[] strList = data.Split(';');

            foreach (var item in strList)
            {
                var valueList = item.Split('=');
                if (valueList.Length > 1)
                {
                    values[valueList[0]] = valueList[1];
                }
            }

            if (values.ContainsKey("UserToken") && values.ContainsKey("UserName"))
            {
                string newUserToken = values["UserToken"];
                string newUserName = values["UserName"];

                if (!string.IsNullOrEmpty(newUserToken) && !string.IsNullOrEmpty(newUserName))
                {
                    // HtmlSwitchUser decides whether OnGameLoaded wipes the profile. OnLogin then
                    // uses the name, password and token the current profile holds after that call,
                    // with no badge list.
                    m_ResetSaveOnLogin = Singleton<ProfileManager>.Instance.HtmlSwitchUser(newUserToken, newUserName);
                    OnLogin(CurrentProfile.m_Name, CurrentProfile.m_Password, CurrentProfile.m_UserToken, null);
                }
            }
            else if(CurrentProfile.m_UserToken != string.Empty)
            {
                // This runs when a cookie key is missing and the profile still has a token.
                // Present but empty values change nothing.
                Singleton<ProfileManager>.Instance.ResetData();       
            }
        }
    }
    #endregion

}
