// Stand-in for the Unity engine's WWW and WWWForm: real HTTP (GET, or a form POST) through the platform's
// HTTP client. responseHeaders carries the status line under STATUS and the content type under CONTENT-TYPE.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly Task m_Task;
        private readonly int m_Frame = Engine.FrameCount;
        private string m_Text = string.Empty;
        private string m_Error;
        private readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            m_Task = Send(url, form);
        }

        private async Task Send(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage response = form == null
                    ? await s_Client.GetAsync(url).ConfigureAwait(false)
                    : await s_Client.PostAsync(url, new FormUrlEncodedContent(form.m_Fields)).ConfigureAwait(false);
                m_Text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                m_Headers["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                // Only STATUS and CONTENT-TYPE are kept, while Unity fills in every response
                // header.
                if (response.Content.Headers.ContentType != null) m_Headers["CONTENT-TYPE"] = response.Content.Headers.ContentType.ToString();
                if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                m_Error = e.Message;
            }
        }

        public string url { get; }
        /// <summary>As in the engine, whose loop brings a request's answer in: never in the frame that sent it.</summary>
        public bool isDone { get { return m_Task.IsCompleted && Engine.FrameCount > m_Frame; } }
        public string text { get { return isDone ? m_Text : string.Empty; } }
        public string error { get { return isDone ? m_Error : null; } }
        public Dictionary<string, string> responseHeaders { get { return isDone ? m_Headers : new Dictionary<string, string>(); } }
        public override bool keepWaiting { get { return !isDone; } }
        /// <summary>
        /// Nothing is aborted here, unlike Unity, whose Dispose stops an unfinished download.
        /// </summary>
        public void Dispose() { }
    }
}
