// Stand-in for Unity's UnityEngine.WWW and WWWForm: a real HTTP request (see Networking/Http.cs) that a coroutine can yield on.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly StringBuilder m_Body = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (m_Body.Length > 0) m_Body.Append('&');
            m_Body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public byte[] data { get { return Encoding.UTF8.GetBytes(m_Body.ToString()); } }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly Task<HttpResult> m_Task;
        private HttpResult m_Result;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            string type = postData != null ? "application/x-www-form-urlencoded" : null;
            m_Task = Http.Send(url, postData != null ? "POST" : "GET", postData, type, headers);
        }

        public string url { get; private set; }

        private HttpResult Result
        {
            get
            {
                if (m_Result == null && m_Task.IsCompleted) m_Result = m_Task.Result;
                return m_Result;
            }
        }

        public bool isDone { get { return Result != null; } }
        public string error { get { return Result != null ? Result.error : null; } }
        public byte[] bytes { get { return Result != null ? Result.body : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public override bool keepWaiting { get { return !isDone; } }

        /// <summary>
        /// Neither aborts the pending request nor frees anything, unlike Unity's WWW, whose Dispose
        /// stops a download still in progress.
        /// </summary>
        public void Dispose() { }
    }
}
