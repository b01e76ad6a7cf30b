// Stand-in for the Unity engine's web requests (UnityEngine.WWW, WWWForm): real HTTP through HttpClient.
// GET without a form; POST with one (url-encoded fields, multipart once binary data is added).
// A coroutine that yields a WWW resumes once it is done.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        internal readonly List<(string field, byte[] data, string file, string mime)> files = new List<(string, byte[], string, string)>();
        public Dictionary<string, string> headers { get; } = new Dictionary<string, string>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
            => files.Add((fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        internal HttpContent Content()
        {
            if (files.Count == 0) return new FormUrlEncodedContent(fields);
            var m = new MultipartFormDataContent();
            foreach (var f in fields) m.Add(new StringContent(f.Value), f.Key);
            foreach (var f in files)
            {
                var b = new ByteArrayContent(f.data);
                b.Headers.ContentType = MediaTypeHeaderValue.Parse(f.mime);
                m.Add(b, f.field, f.file);
            }
            return m;
        }
    }

    public class WWW
    {
        // One connection per request, so a server restarted between tests never meets a stale pooled one.
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30), DefaultRequestHeaders = { ConnectionClose = true } };
        readonly Task task;
        volatile bool done;
        byte[] body = new byte[0];
        Texture2D tex;
        public string url { get; }
        public string error { get; private set; }
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            HttpRequestMessage req;
            try
            {
                req = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (form != null) { req.Content = form.Content(); foreach (var h in form.headers) req.Headers.TryAddWithoutValidation(h.Key, h.Value); }
            }
            catch (Exception e) { error = e.Message; done = true; return; }
            Interlocked.Increment(ref Engine.pendingRequests);
            task = Run(req);
        }

        /// <summary>
        /// Every request here times out after 30 seconds and reports "Request timeout". Unity's WWW
        /// has no timeout of its own.
        /// </summary>
        async Task Run(HttpRequestMessage req)
        {
            try
            {
                using (var resp = await client.SendAsync(req).ConfigureAwait(false))
                {
                    body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    foreach (var h in resp.Headers.Concat(resp.Content.Headers)) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e) { error = e is TaskCanceledException ? "Request timeout" : (e.InnerException ?? e).Message; }
            finally { done = true; Interlocked.Decrement(ref Engine.pendingRequests); }
        }

        public bool isDone => done;
        public string text
        {
            get
            {
                if (!done) return "";
                var s = System.Text.Encoding.UTF8.GetString(body);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
        public Texture2D texture
        {
            get
            {
                if (!done) return new Texture2D(2, 2);
                if (tex == null) { tex = new Texture2D(2, 2); tex.LoadImage(body); }
                return tex;
            }
        }
    }
}
