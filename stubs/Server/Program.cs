// Stand-in server program for the outside services that can't be had here: the QRZ XML data
// service and logbook, the cloud log API, eQSL's ADIF upload, the online check, and a DX cluster
// (telnet and XML feed). It listens on 127.0.0.1 only. stubs/run starts it; tests start it in-process.
using System.Net;
using System.Text;
using System.Web;

namespace StandIn
{
    public static class StandInServer
    {
        public static int HttpPort { get; private set; }
        public static string BaseUrl => $"http://127.0.0.1:{HttpPort}";

        private static HttpListener listener;

        // Each module answers the requests whose path it owns and returns true; the first that does wins.
        private static readonly List<Func<HttpListenerContext, bool>> handlers = new List<Func<HttpListenerContext, bool>>
        {
            Qrz.Handle,
            Cloud.Handle,
            Eqsl.Handle,
            Cluster.HandleXml,
            ctx => { if (ctx.Request.Url.AbsolutePath != "/online") return false; Reply(ctx, "online"); return true; },
        };

        public static void Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "--seed")
            {
                Seed.Run(args.Skip(1));
                return;
            }
            int httpPort = 8085, clusterPort = 7300;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": httpPort = int.Parse(args[i + 1]); break;
                    case "--cluster-port": clusterPort = int.Parse(args[i + 1]); break;
                    case "--eqsl-user": Eqsl.User = args[i + 1]; break;
                    case "--eqsl-password": Eqsl.Password = args[i + 1]; break;
                    case "--qrz-user": Qrz.User = args[i + 1]; break;
                    case "--qrz-password": Qrz.Password = args[i + 1]; break;
                    case "--qrz-api-key": Qrz.ApiKey = args[i + 1]; break;
                }
            }
            Start(httpPort, clusterPort);
            Console.WriteLine($"stand-in server on {BaseUrl}, DX cluster on 127.0.0.1:{clusterPort}");
            Thread.Sleep(Timeout.Infinite);
        }

        public static void Start(int httpPort, int clusterPort)
        {
            HttpPort = httpPort;
            listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            Cluster.Start(clusterPort);
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public static void Stop()
        {
            listener?.Close();
            Cluster.Stop();
        }

        private static void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch { return; }
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        if (!handlers.Any(h => h(ctx)))
                        {
                            Reply(ctx, "not found", status: 404);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                        try { Reply(ctx, ex.Message, status: 500); } catch { }
                    }
                });
            }
        }

        public static void Reply(HttpListenerContext ctx, string body, string contentType = "text/plain", int status = 200)
        {
            var bytes = Encoding.UTF8.GetBytes(body);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = contentType + "; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        /// <summary>The query string and an url-encoded body, merged (the body wins).</summary>
        public static Dictionary<string, string> Fields(HttpListenerContext ctx)
        {
            var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            void Add(System.Collections.Specialized.NameValueCollection c)
            {
                foreach (string k in c.AllKeys.Where(k => k != null)) fields[k] = c[k];
            }
            Add(ctx.Request.QueryString);
            if (ctx.Request.HasEntityBody && (ctx.Request.ContentType ?? "").StartsWith("application/x-www-form-urlencoded"))
            {
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                {
                    Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
                }
            }
            return fields;
        }
    }
}
