// Stand-in for UnityEngine (WWW, WWWForm: HTTP requests): headless replacement written for this project, not Unity's code.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> mFields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => mFields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));

        public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };

        public byte[] data
        {
            get
            {
                var parts = mFields.ConvertAll(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value));
                return Encoding.UTF8.GetBytes(string.Join("&", parts));
            }
        }
    }

    /// <summary>
    /// A real HTTP request (GET, or POST when there is post data), sent at construction. As a yield instruction it
    /// waits one frame, then for the response. Env WWW_HOST_MAP ("name=host:port,...") sends a URL whose host is a
    /// listed name to that address over plain http.
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        /// <summary>
        /// Requests give up after 15 seconds. Unity's WWW sets no timeout of its own.
        /// </summary>
        static readonly HttpClient sClient = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        readonly Task mTask;
        string mText = "", mError;
        bool mPolled;

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            HttpRequestMessage req;
            try
            {
                req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, MapUrl(url));
            }
            catch (Exception e)
            {
                mError = e.Message;
                mTask = Task.CompletedTask;
                return;
            }
            if (postData != null) req.Content = new ByteArrayContent(postData);
            if (headers != null)
                foreach (var h in headers)
                {
                    if (req.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            mTask = Send(req);
        }

        internal static Uri MapUrl(string url)
        {
            var b = new UriBuilder(url);
            string map = Environment.GetEnvironmentVariable("WWW_HOST_MAP");
            if (!string.IsNullOrEmpty(map))
                foreach (var entry in map.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                {
                    var kv = entry.Split('=', 2);
                    if (kv.Length != 2 || !string.Equals(kv[0], b.Host, StringComparison.OrdinalIgnoreCase)) continue;
                    var to = kv[1].Split(':', 2);
                    b.Scheme = "http";
                    b.Host = to[0];
                    b.Port = to.Length > 1 ? int.Parse(to[1]) : 80;
                    break;
                }
            return b.Uri;
        }

        async Task Send(HttpRequestMessage req)
        {
            try
            {
                using (var resp = await sClient.SendAsync(req).ConfigureAwait(false))
                {
                    var bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    mText = Encoding.UTF8.GetString(bytes);
                    if (!resp.IsSuccessStatusCode) mError = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                mError = e is TaskCanceledException ? "Request timeout" : e.InnerException?.Message ?? e.Message;
            }
        }

        void Wait()
        {
            try { mTask.Wait(); } catch (AggregateException) { }
        }

        /// <summary>
        /// Reading text or error here blocks until the response arrives. Unity's WWW does not wait
        /// when read before it is done.
        /// </summary>
        public string text { get { Wait(); return mText; } }
        public string error { get { Wait(); return mError; } }

        public override bool keepWaiting
        {
            get
            {
                if (!mPolled) return mPolled = true;
                Wait();
                return false;
            }
        }    }
}
