// Stand-in for the app's backend servers: the loopback HTTP listener, the route table and the
// request/reply helpers shared by every topic file.
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace torsaTro.Server
{
    /// <summary>
    /// One HTTP server on 127.0.0.1 that answers every route the app calls. Routing uses the path
    /// alone (host ignored, case-insensitive); parameters are read from the query where the app
    /// sends them there.
    /// </summary>
    public sealed class StandInServer : IDisposable
    {
        readonly HttpListener listener;
        readonly Store store;
        readonly Dictionary<string, Func<Req, Reply>> routes = new Dictionary<string, Func<Req, Reply>>(StringComparer.OrdinalIgnoreCase);
        readonly CancellationTokenSource stopping = new CancellationTokenSource();
        readonly Task loop;

        public string BaseUrl { get; }

        StandInServer(HttpListener listener, int port)
        {
            this.listener = listener;
            BaseUrl = "http://127.0.0.1:" + port + "/";
            store = new Store();
            Accounts.Register(this, store);
            BirthData.Register(this, store);
            Places.Register(this);
            Astro.Register(this);
            Matching.Register(this);
            LalKitab.Register(this);
            Predictions.Register(this);
            Numerology.Register(this, store);
            loop = Task.Run(Serve);
        }

        /// <summary>Starts the server on 127.0.0.1; port 0 picks a free loopback port.</summary>
        public static StandInServer Start(int port = 0)
        {
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : FreePort();
                var l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + p + "/");
                l.Prefixes.Add("http://localhost:" + p + "/");
                try
                {
                    l.Start();
                    return new StandInServer(l, p);
                }
                catch (HttpListenerException) when (port == 0 && attempt < 5)
                {
                    l.Close();
                }
            }
        }

        static int FreePort()
        {
            var t = new TcpListener(IPAddress.Loopback, 0);
            t.Start();
            int p = ((IPEndPoint)t.LocalEndpoint).Port;
            t.Stop();
            return p;
        }

        /// <summary>Test hook: marks the latest order of the user with this e-mail as paid.</summary>
        public void MarkOrderPaid(string email) => store.MarkOrderPaid(email);

        /// <summary>Test hook: the exception reports the app has sent (loginregister/SaveException bodies).</summary>
        public List<JObject> ExceptionReports { get { lock (store.Sync) return store.ExceptionLog.ToList(); } }

        /// <summary>Test hook: an account that registered on the given day.</summary>
        public void AddAccount(string name, string email, string password, DateTime registered)
        {
            lock (store.Sync) store.AddUser(name, email, password, "9999900001").RegisterDate = registered;
        }

        public void Dispose()
        {
            stopping.Cancel();
            try { listener.Stop(); } catch { }
            try { listener.Close(); } catch { }
            try { loop.Wait(2000); } catch { }
        }

        internal void Add(string path, Func<Req, Reply> handler) => routes[path.Trim('/')] = handler;

        async Task Serve()
        {
            while (!stopping.IsCancellationRequested)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync().ConfigureAwait(false); }
                catch { if (stopping.IsCancellationRequested) return; continue; }
                _ = Task.Run(() => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            Reply reply;
            try
            {
                var req = Req.From(ctx.Request);
                if (routes.TryGetValue(req.Path, out var h))
                    reply = h(req);
                else
                    reply = Reply.Error("No route for /" + req.Path, 404);
            }
            catch (Exception e)
            {
                reply = Reply.Error("Server Error: " + e.Message, 500);
            }
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(reply.Body ?? "");
                ctx.Response.StatusCode = reply.Status;
                ctx.Response.ContentType = reply.ContentType;
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.OutputStream.Close();
            }
            catch { }
        }
    }

    /// <summary>An incoming request: lower-cased route path, query parameters and body.</summary>
    sealed class Req
    {
        public string Method;
        public string Path;
        public Dictionary<string, string> Query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public string Body = "";
        JToken parsed;
        bool triedParse;

        public static Req From(HttpListenerRequest r)
        {
            var req = new Req { Method = r.HttpMethod };
            string raw = r.RawUrl ?? "/";
            if (raw.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || raw.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                int slash = raw.IndexOf('/', raw.IndexOf("//", StringComparison.Ordinal) + 2);
                raw = slash < 0 ? "/" : raw.Substring(slash);
            }
            int q = raw.IndexOf('?');
            string path = q < 0 ? raw : raw.Substring(0, q);
            req.Path = Unescape(path).Trim('/').ToLowerInvariant();
            while (req.Path.Contains("//")) req.Path = req.Path.Replace("//", "/");
            if (q >= 0)
            {
                foreach (var part in raw.Substring(q + 1).Split('&'))
                {
                    if (part.Length == 0) continue;
                    int eq = part.IndexOf('=');
                    string k = Unescape(eq < 0 ? part : part.Substring(0, eq));
                    string v = eq < 0 ? "" : Unescape(part.Substring(eq + 1));
                    req.Query[k] = v;
                }
            }
            if (r.HasEntityBody)
            {
                using var sr = new StreamReader(r.InputStream, Encoding.UTF8);
                req.Body = sr.ReadToEnd();
            }
            return req;
        }

        static string Unescape(string s)
        {
            try { return Uri.UnescapeDataString(s.Replace('+', ' ')); } catch { return s; }
        }

        public string Q(string name, string dflt = "") => Query.TryGetValue(name, out var v) ? v : dflt;

        public int QInt(string name, int dflt = 0) => int.TryParse(Q(name), out var v) ? v : dflt;

        /// <summary>The body parsed as JSON, or null when it is empty or not JSON.</summary>
        public JToken Json
        {
            get
            {
                if (!triedParse)
                {
                    triedParse = true;
                    try { if (!string.IsNullOrWhiteSpace(Body)) parsed = JToken.Parse(Body); } catch { parsed = null; }
                }
                return parsed;
            }
        }

        public JObject Obj => Json as JObject ?? new JObject();
    }

    /// <summary>A reply body with its status and content type.</summary>
    sealed class Reply
    {
        public int Status = 200;
        public string Body = "";
        public string ContentType = "text/plain; charset=utf-8";

        /// <summary>Plain text, sent as it is (no quotes).</summary>
        public static Reply Text(string s) => new Reply { Body = s };

        /// <summary>An object serialised with Newtonsoft's defaults (ISO dates without offset).</summary>
        public static Reply Json(object o) => new Reply { Body = Ser(o), ContentType = "application/json; charset=utf-8" };

        /// <summary>The error form clsApi.chkErrstatus recognises: an object with a Message key.</summary>
        public static Reply Error(string message, int status = 200) =>
            new Reply { Status = status, Body = Ser(new Dictionary<string, string> { ["Message"] = message }), ContentType = "application/json; charset=utf-8" };

        public static string Ser(object o) => JsonConvert.SerializeObject(o, Formatting.None, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Unspecified });
    }

    /// <summary>Lenient readers for JSON bodies: exact key first, then case-insensitive.</summary>
    static class JX
    {
        public static string S(this JObject o, string key, string dflt = null)
        {
            if (o == null) return dflt;
            var t = o[key] ?? o.GetValue(key, StringComparison.OrdinalIgnoreCase);
            if (t == null || t.Type == JTokenType.Null) return dflt;
            return t.Type == JTokenType.Date ? ((DateTime)t).ToString("yyyy-MM-ddTHH:mm:ss") : t.ToString();
        }

        public static bool B(this JObject o, string key)
        {
            var s = o.S(key);
            return s != null && (s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase));
        }

        public static int I(this JObject o, string key, int dflt = 0) => int.TryParse(o.S(key), out var v) ? v : dflt;

        public static DateTime D(this JObject o, string key)
        {
            var t = o?[key] ?? o?.GetValue(key, StringComparison.OrdinalIgnoreCase);
            if (t == null || t.Type == JTokenType.Null) return DateTime.MinValue;
            if (t.Type == JTokenType.Date) return (DateTime)t;
            return DateTime.TryParse(t.ToString(), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var d) ? d : DateTime.MinValue;
        }

        /// <summary>Reads "Email" or "email", whichever is set.</summary>
        public static string Mail(this JObject o)
        {
            var a = o?["Email"]; var b = o?["email"];
            string s = a != null && a.Type != JTokenType.Null && a.ToString().Length > 0 ? a.ToString()
                     : b != null && b.Type != JTokenType.Null ? b.ToString() : null;
            return string.IsNullOrWhiteSpace(s) ? null : s.Trim();
        }
    }
}
