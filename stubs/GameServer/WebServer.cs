// Stand-in for the game's HTTP server: the HTTP side. A request is routed by the last segment of its
// path ("Login", "GetNotice", ".../server_info.txt"); the answer is the JSON its callback reads, with
// "err" and the server time "now" at its top level. One request is handled at a time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    public sealed partial class WebServer
    {
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, Func<Request, JsonNode>> routes = new Dictionary<string, Func<Request, JsonNode>>();
        readonly Dictionary<long, Player> players = new Dictionary<long, Player>();
        readonly object gate = new object();
        Player lastPlayer;
        const int SessionNotMatch = 50023;

        public int Port { get; }
        /// <summary>Writes each request to the console.</summary>
        public bool Log;
        public string Url => "http://127.0.0.1:" + Port + "/";

        public WebServer(int port)
        {
            Port = port;
            listener.Prefixes.Add(Url);
            AddStartRoutes();
            AddLobbyRoutes();
            AddPlayerRoutes();
            AddStageRoutes();
            AddSocialRoutes();
            AddItemsRoutes();
            AddHeroesRoutes();
            AddSocialJobsRoutes();
            AddModesRoutes();
            AddBattlesRoutes();
            AddPvpBattlesRoutes();
            AddMiscRoutes();
            AddEquipmentRoutes();
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); } catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => Serve(context));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop() => listener.Close();

        void Route(string name, Func<Request, JsonNode> answer) => routes[name] = answer;

        void Serve(HttpListenerContext context)
        {
            HttpListenerRequest http = context.Request;
            string path = http.Url.AbsolutePath;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (Log) Console.WriteLine("game server stand-in: " + http.HttpMethod + " " + http.Url.PathAndQuery);
            try
            {
                byte[] body;
                string type = "application/json; charset=utf-8";
                int status = 200;
                if (name.EndsWith(".zip"))
                {
                    body = path.Contains("/BundleEach/") ? EachZip(name[..^4]) : BundleZip();
                    type = "application/zip";
                    long from = RangeStart(http.Headers["Range"]);
                    if (body == null) { status = 404; body = new byte[0]; }
                    else if (from >= body.Length) { status = 416; body = new byte[0]; }
                    else if (from > 0) { status = 206; body = body.AsSpan((int)from).ToArray(); }
                }
                else if (name.StartsWith("server_info"))
                    body = Encoding.UTF8.GetBytes(ServerData().ToJsonString());
                else if (name.EndsWith(".txt"))
                {
                    body = Encoding.UTF8.GetBytes(name);   // the CDN's text files (terms): their name stands for the text
                    type = "text/plain; charset=utf-8";
                }
                else
                {
                    JsonNode answer = null;
                    if (routes.TryGetValue(name, out Func<Request, JsonNode> route))
                    {
                        Request request = Read(http);
                        lock (gate)
                        {
                            // Requests sent without the session (Login, friendlist) belong to the last player in.
                            request.Player = request.Long("uID") is long uid && uid != 0 ? PlayerOf(uid) : lastPlayer;
                            string session = request.Text("sessID");
                            answer = request.Player != null && request.Player.Session != null && session.Length > 0 && session != request.Player.Session
                                ? Err(SessionNotMatch) : route(request);
                        }
                    }
                    if (answer == null)
                    {
                        Console.WriteLine("game server stand-in: no answer for " + name);
                        status = 404;
                        body = new byte[0];
                    }
                    else
                    {
                        // "err" "0": no error (PreLogin goes on to Login only when it reads that).
                        if (answer is JsonObject obj)
                        {
                            if (!obj.ContainsKey("err")) obj["err"] = "0";
                            if (!obj.ContainsKey("now")) obj["now"] = Now;
                        }
                        body = Encoding.UTF8.GetBytes(answer.ToJsonString());
                    }
                }
                context.Response.StatusCode = status;
                context.Response.ContentType = type;
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception e)
            {
                Console.WriteLine("game server stand-in: " + name + " failed: " + e);
                context.Response.StatusCode = 500;
            }
            context.Response.Close();
        }

        static long RangeStart(string range)
        {
            // "bytes=N-"
            if (string.IsNullOrEmpty(range) || !range.StartsWith("bytes=")) return 0;
            string from = range.Substring(6).Split('-')[0];
            return long.TryParse(from, out long n) ? n : 0;
        }

        static Request Read(HttpListenerRequest http)
        {
            var request = new Request();
            // The game puts Base64 values into the query as they are: '+' is not a space there.
            string query = http.Url.Query.TrimStart('?');
            foreach (string pair in query.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                request.Values[key] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
            if (http.HasEntityBody)
            {
                string text = new StreamReader(http.InputStream, Encoding.UTF8).ReadToEnd();
                if ((http.ContentType ?? "").Contains("json"))
                    request.Json = JsonNode.Parse(text) as JsonObject;
                else
                    foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
                    {
                        int eq = pair.IndexOf('=');
                        request.Values[WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq))] =
                            eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
                    }
            }
            return request;
        }

        public Player PlayerOf(long uid)
        {
            // A uID this process has not seen (the server was restarted) gets a fresh player.
            if (!players.TryGetValue(uid, out Player player))
                players[uid] = player = new Player(uid, "p" + uid);
            return player;
        }

        public static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        public static long NextMidnight => new DateTimeOffset(DateTime.UtcNow.Date.AddDays(1)).ToUnixTimeSeconds();
    }

    /// <summary>One request: its parameters (query and form), the JSON it posted, and the asking player.</summary>
    public sealed class Request
    {
        public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        public JsonObject Json;
        public Player Player;

        public string Text(string key) => Values.TryGetValue(key, out string v) ? v : "";
        public long? Long(string key) => long.TryParse(Text(key), out long v) ? v : (long?)null;
        public int Int(string key, int otherwise = 0) => int.TryParse(Text(key), out int v) ? v : otherwise;
        public bool Flag(string key) => Text(key) == "1" || Text(key) == "true";
        /// <summary>A value the game sent Base64-encoded.</summary>
        public string Base64(string key)
        {
            try { return Encoding.UTF8.GetString(Convert.FromBase64String(Text(key))); }
            catch (FormatException) { return ""; }
        }
        /// <summary>A Base64-encoded comma list of numbers ("101,205").</summary>
        public List<long> Longs(string key)
        {
            var list = new List<long>();
            foreach (string s in Base64(key).Split(',', StringSplitOptions.RemoveEmptyEntries))
                if (long.TryParse(s, out long v)) list.Add(v);
            return list;
        }
    }
}
