// Stand-in for the Unity engine (UnityEngine): WWW/WWWForm over real HTTP (or local files), and AndroidJavaClass handing calls to the device stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
    public sealed class WWWForm {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value))));
    }

    // The request runs at once; reading its state waits for it, so runs repeat frame for frame.
    public sealed class WWW : IDisposable {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task task;
        byte[] body;
        string err;
        readonly string url;
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
            this.url = url;
            task = Fetch(postData, headers);
            StandIn.Player.Track(task);
        }

        async Task Fetch(byte[] postData, Dictionary<string, string> headers) {
            try {
                if (!url.StartsWith("http://") && !url.StartsWith("https://")) {
                    string path = url.StartsWith("file://") ? url.Substring(7) : url;
                    if (File.Exists(path)) body = File.ReadAllBytes(path); else err = "Couldn't open file " + path;
                    return;
                }
                var req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
                if (postData != null) req.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (var h in headers)
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null) {
                            req.Content.Headers.Remove(h.Key);
                            req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                using (HttpResponseMessage res = await client.SendAsync(req).ConfigureAwait(false)) {
                    body = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    responseHeaders["STATUS"] = "HTTP/1.1 " + (int)res.StatusCode + " " + res.ReasonPhrase;
                    foreach (var h in res.Headers.Concat(res.Content.Headers)) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
                }
            } catch (Exception e) {
                err = e.InnerException?.Message ?? e.Message;
            }
        }

        void Wait() { try { task.Wait(); } catch (AggregateException) { } }
        /// <summary>
        /// Unlike Unity, where isDone turns true only once the download has finished and never
        /// blocks, this stub waits for the request here and always answers true.
        /// </summary>
        public bool isDone { get { Wait(); return true; } }
        public string error { get { Wait(); return err; } }
        public byte[] bytes { get { Wait(); return body ?? new byte[0]; } }
        public string text { get { Wait(); return body == null ? "" : new UTF8Encoding(false).GetString(body).TrimStart('\uFEFF'); } }
        public Texture2D texture {
            get { var t = new Texture2D(2, 2, TextureFormat.ARGB32, false); t.LoadImage(bytes); return t; }
        }
        /// <summary>
        /// This stub answers an empty AssetBundle named after the URL's file whenever a body came
        /// back, whatever its bytes hold, while Unity builds the bundle from the downloaded data.
        /// </summary>
        public AssetBundle assetBundle { get { Wait(); return body == null ? null : new AssetBundle { name = Path.GetFileName(url) }; } }
        /// <summary>
        /// Does nothing in this stub, while Unity's Dispose aborts a request still running and
        /// frees it.
        /// </summary>
        public void Dispose() { }

        public static string EscapeURL(string s) => EscapeURL(s, Encoding.UTF8);
        // Unity's form: spaces become '+', other reserved bytes %xx in lower case.
        public static string EscapeURL(string s, Encoding e) {
            if (s == null) return null;
            var sb = new StringBuilder();
            foreach (byte b in e.GetBytes(s)) {
                char c = (char)b;
                if (c == ' ') sb.Append('+');
                else if (char.IsAsciiLetterOrDigit(c) || "-_.".IndexOf(c) >= 0) sb.Append(c);
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }

    // Each call is logged and answered by the Java side's stand-in (StandIn.AndroidDevice); what it doesn't answer gives the asked type's default.
    public class AndroidJavaClass : IDisposable {
        readonly string className;
        public AndroidJavaClass(string className) { this.className = className; }
        object Call(string method, object[] args) {
            Debug.Log("AndroidJavaClass " + className + "." + method + "(" + string.Join(", ", args ?? new object[0]) + ")");
            return StandIn.AndroidDevice.Call(method, args ?? new object[0]);
        }
        public void CallStatic(string methodName, params object[] args) => Call(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Call(methodName, args) is T t ? t : default;
        public void Dispose() { }
    }
}
