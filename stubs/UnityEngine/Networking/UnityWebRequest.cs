// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest and its handlers: a real HTTP request (see Http.cs) whose AsyncOperation a coroutine can yield on.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace UnityEngine.Networking
{
    public abstract class UploadHandler
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler
    {
        internal byte[] m_Data;
        public byte[] data { get { return m_Data; } }
        public string text { get { return m_Data == null ? null : Encoding.UTF8.GetString(m_Data); } }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        private readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        private HttpResult m_Result;

        public UnityWebRequest() { method = kHttpVerbGET; }
        public UnityWebRequest(string url) : this() { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
            : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        public static UnityWebRequest Post(string uri, string postData)
        {
            byte[] body = Encoding.UTF8.GetBytes(postData ?? "");
            var up = new UploadHandlerRaw(body) { contentType = "application/x-www-form-urlencoded" };
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), up);
        }

        public static UnityWebRequest Post(string uri, WWWForm form)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(form.data));
            r.uploadHandler.contentType = "application/x-www-form-urlencoded";
            return r;
        }

        public string url { get; set; }
        public string method { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        private HttpResult Result { get { return Volatile.Read(ref m_Result); } }
        public bool isDone { get { return Result != null; } }
        public string error { get { return Result != null ? Result.error : null; } }
        public bool isNetworkError { get { return Result != null && Result.networkError; } }
        public bool isHttpError { get { return Result != null && !Result.networkError && Result.status >= 400; } }
        public long responseCode { get { return Result != null ? Result.status : 0; } }

        public void SetRequestHeader(string name, string value) { m_Headers[name] = value; }

        /// <summary>
        /// Each call sends the request again, unlike Unity, which throws when a request that has
        /// already been sent is sent again.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            byte[] body = uploadHandler != null ? uploadHandler.data : null;
            string type = uploadHandler != null ? uploadHandler.contentType : null;
            Http.Send(url, method, body, type, m_Headers).ContinueWith(t =>
            {
                HttpResult r = t.Result;
                if (downloadHandler != null) downloadHandler.m_Data = r.body;
                Volatile.Write(ref m_Result, r);
                op.progress = 1f;
                op.isDone = true;
            });
            return op;
        }

        public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }

        /// <summary>
        /// Releases nothing and leaves every property readable, unlike Unity, where Dispose frees
        /// the native request and aborts it if it is still running.
        /// </summary>
        public void Dispose() { }
    }
}
