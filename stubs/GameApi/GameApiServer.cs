// Stand-in for the game's web API (a game's server): a small HTTP server on 127.0.0.1 that keeps users,
// their saved game and their badges in memory, and answers the routes the game's PhotonManager calls with
// the fields it reads. Errors: 462 unknown user, 463 wrong password, 464 name taken, 465 unknown token,
// 466 wrong secret question or answer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace GameApi
{
    public class GameApiServer : IDisposable
    {
        private class User
        {
            public string Name;
            public string Password;
            public string Token;
            public string Question = string.Empty;
            public string Answer = string.Empty;
            public string Game = string.Empty;
            public readonly List<string> Badges = new List<string>();
        }

        private readonly HttpListener m_Listener = new HttpListener();
        private readonly Dictionary<string, User> m_Users = new Dictionary<string, User>();
        private readonly object m_Lock = new object();
        private Task m_Loop;

        public int Port { get; }
        public string Url { get { return "http://127.0.0.1:" + Port; } }

        public GameApiServer(int i_Port)
        {
            Port = i_Port;
            m_Listener.Prefixes.Add(Url + "/");
        }

        /// <summary>A user known from the start, as a list given to the server would make.</summary>
        public void AddUser(string i_Name, string i_Password)
        {
            lock (m_Lock) m_Users[i_Name] = new User { Name = i_Name, Password = i_Password, Token = Guid.NewGuid().ToString("N") };
        }

        public void Start()
        {
            m_Listener.Start();
            m_Loop = Task.Run(Loop);
        }

        public void Dispose()
        {
            if (m_Listener.IsListening) m_Listener.Stop();
            m_Listener.Close();
        }

        private async Task Loop()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await m_Listener.GetContextAsync().ConfigureAwait(false); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception e) { Reply(context, 500, new { Message = e.Message }); }
            }
        }

        private void Answer(HttpListenerContext i_Context)
        {
            Dictionary<string, string> form = ReadForm(i_Context.Request);
            string route = i_Context.Request.Url.AbsolutePath.ToLowerInvariant();
            lock (m_Lock)
            {
                switch (route)
                {
                    case "/api/user/register":
                        if (m_Users.ContainsKey(Field(form, "UserName"))) { Reply(i_Context, 464, new { Message = "The user name is taken." }); return; }
                        AddUser(Field(form, "UserName"), Field(form, "Password"));
                        User added = m_Users[Field(form, "UserName")];
                        added.Question = Field(form, "SecQuestionId");
                        added.Answer = Field(form, "SecQuestionAnswerId");
                        Reply(i_Context, 200, SignedIn(added));
                        return;
                    case "/api/user/getrandomname":
                        string name;
                        do name = "Player" + Random.Shared.Next(1000, 10000); while (m_Users.ContainsKey(name));
                        Reply(i_Context, 200, new { UserName = name });
                        return;
                    case "/api/user/validate":
                    case "/api/user/resetpassword":
                        User known;
                        if (!m_Users.TryGetValue(Field(form, "UserName"), out known)) { Reply(i_Context, 462, new { Message = "Unknown user." }); return; }
                        if (known.Question != Field(form, "SecQuestionId") || known.Answer != Field(form, "SecQuestionAnswerId")) { Reply(i_Context, 466, new { Message = "Wrong answer." }); return; }
                        if (route == "/api/user/resetpassword") known.Password = Field(form, "Password");
                        Reply(i_Context, 200, new { });
                        return;
                    case "/api/user/login":
                        User user;
                        if (!m_Users.TryGetValue(Field(form, "UserName"), out user)) { Reply(i_Context, 462, new { Message = "Unknown user." }); return; }
                        if (user.Password != Field(form, "Password")) { Reply(i_Context, 463, new { Message = "Wrong password." }); return; }
                        Reply(i_Context, 200, SignedIn(user));
                        return;
                }

                User owner = m_Users.Values.FirstOrDefault(u => u.Token == Field(form, "UserToken"));
                if (owner == null)
                {
                    Reply(i_Context, route.StartsWith("/api/") ? 465 : 404, new { Message = "Unknown user token." });
                    return;
                }
                switch (route)
                {
                    case "/api/badge/unlockbadges":
                        foreach (string badge in Field(form, "BadgesToCheck").Split(',', StringSplitOptions.RemoveEmptyEntries))
                        {
                            if (!owner.Badges.Contains(badge)) owner.Badges.Add(badge);
                        }
                        Reply(i_Context, 200, new { Badges = new { Total = string.Join(",", owner.Badges) } });
                        return;
                    case "/api/game/loadgame":
                        Reply(i_Context, 200, new { Game = owner.Game });
                        return;
                    case "/api/game/savegame":
                        owner.Game = Field(form, "Game");
                        Reply(i_Context, 200, new { });
                        return;
                    default:
                        Reply(i_Context, 404, new { Message = "No such route." });
                        return;
                }
            }
        }

        private static object SignedIn(User i_User)
        {
            return new { UserName = i_User.Name, UserToken = i_User.Token, Badges = new { Total = string.Join(",", i_User.Badges) } };
        }

        private static string Field(Dictionary<string, string> i_Form, string i_Name)
        {
            string value;
            return i_Form.TryGetValue(i_Name, out value) ? value : string.Empty;
        }

        private static Dictionary<string, string> ReadForm(HttpListenerRequest i_Request)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            if (!i_Request.HasEntityBody) return form;
            string body;
            using (StreamReader reader = new StreamReader(i_Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Split('=', 2);
                form[WebUtility.UrlDecode(parts[0])] = parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : string.Empty;
            }
            return form;
        }

        private static void Reply(HttpListenerContext i_Context, int i_Status, object i_Body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(i_Body));
            i_Context.Response.StatusCode = i_Status;
            i_Context.Response.ContentType = "application/json";
            i_Context.Response.ContentLength64 = bytes.Length;
            i_Context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            i_Context.Response.Close();
        }
    }
}
