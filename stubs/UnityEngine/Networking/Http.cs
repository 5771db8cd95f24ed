// Stand-in for the HTTP transport under Unity's WWW and UnityWebRequest: real requests with System.Net.Http, to this machine only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal sealed class HttpResult
    {
        public long status;
        public byte[] body = new byte[0];
        public string error;
        public bool networkError;
    }

    internal static class Http
    {
        /// <summary>
        /// Only loopback hosts are contacted; any other host fails as a network error with "Cannot
        /// resolve destination host", whereas Unity's WWW and UnityWebRequest reach remote hosts.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(60) };

        public static Task<HttpResult> Send(string url, string method, byte[] body, string contentType, IDictionary<string, string> headers)
        {
            return Task.Run(() => SendAsync(url, method, body, contentType, headers));
        }

        private static HttpResult Fail(string error)
        {
            return new HttpResult { error = error, networkError = true };
        }

        private static async Task<HttpResult> SendAsync(string url, string method, byte[] body, string contentType, IDictionary<string, string> headers)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) return Fail("Malformed URL");
            if (uri.IsFile)
            {
                try { return new HttpResult { status = 0, body = File.ReadAllBytes(uri.LocalPath) }; }
                catch (Exception e) { return Fail("Cannot read file: " + e.Message); }
            }
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) return Fail("Unsupported protocol");
            IPAddress ip;
            bool loopback = uri.IsLoopback || (IPAddress.TryParse(uri.Host.Trim('[', ']'), out ip) && IPAddress.IsLoopback(ip));
            if (!loopback) return Fail("Cannot resolve destination host");

            try
            {
                using (HttpRequestMessage req = new HttpRequestMessage(new HttpMethod(method), uri))
                {
                    if (body != null)
                    {
                        req.Content = new ByteArrayContent(body);
                        if (contentType != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    if (headers != null)
                        foreach (KeyValuePair<string, string> h in headers)
                        {
                            if (req.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                            {
                                req.Content.Headers.Remove(h.Key);
                                req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            }
                            else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    using (HttpResponseMessage resp = await Client.SendAsync(req).ConfigureAwait(false))
                    {
                        HttpResult r = new HttpResult { status = (long)resp.StatusCode };
                        r.body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        if (r.status >= 400) r.error = "HTTP/1.1 " + r.status + " " + resp.ReasonPhrase;
                        return r;
                    }
                }
            }
            catch (Exception e) { return Fail(e.InnerException != null ? e.InnerException.Message : e.Message); }
        }
    }
}
