// Stand-in for the engine: web requests through .NET (file:// and http:// only).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient s_Client = new HttpClient();
        readonly Task<byte[]> m_Task;
        readonly string m_Url;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.m_Url = url;
            this.m_Task = Fetch(url, postData, headers);
            // Blocks for up to 10 s, so the request has usually ended when the constructor
            // returns, unlike Unity, which returns at once and leaves the caller to poll isDone.
            try { this.m_Task.Wait(TimeSpan.FromSeconds(10)); } catch (AggregateException) { }
        }
        static async Task<byte[]> Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            Uri uri = new Uri(url);
            if (uri.IsFile) return File.ReadAllBytes(uri.LocalPath);
            HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
            if (postData != null) req.Content = new ByteArrayContent(postData);
            if (headers != null)
                foreach (KeyValuePair<string, string> h in headers)
                    if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            HttpResponseMessage resp = await s_Client.SendAsync(req).ConfigureAwait(false);
            resp.EnsureSuccessStatusCode();
            return await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
        }

        public string url { get { return this.m_Url; } }
        public bool isDone { get { return this.m_Task.IsCompleted; } }
        /// <summary>
        /// Goes straight from 0 to 1, unlike Unity's, which rises as data arrives.
        /// </summary>
        public float progress { get { return this.isDone ? 1f : 0f; } }
        public string error { get { return this.m_Task.IsFaulted ? (this.m_Task.Exception.InnerException ?? this.m_Task.Exception).Message : null; } }
        public byte[] bytes { get { return this.m_Task.IsCompletedSuccessfully ? this.m_Task.Result : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(this.bytes); } }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
    }
}
