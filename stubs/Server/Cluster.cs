// Stands in for a DX cluster node: telnet users log in with their callsign, "dx FREQ CALL comment"
// becomes a spot sent to every user as a "DX de" line, and /cluster/xml lists the spots it holds.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;

namespace StandIn
{
    public static class Cluster
    {
        private class Spot { public string Spotter, Dx, Comment; public double Freq; public DateTime Time; }

        private static TcpListener listener;
        private static readonly List<StreamWriter> users = new List<StreamWriter>();
        private static readonly List<Spot> spots = new List<Spot>();

        public static void Start(int port)
        {
            Stop();
            // Only loopback connections are accepted here, while a real cluster node takes remote
            // users.
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            var l = listener;
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = l.AcceptTcpClient(); } catch { return; }
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        public static void Stop()
        {
            listener?.Stop();
            lock (users)
            {
                users.ForEach(u => { try { u.BaseStream.Close(); } catch { } });
                users.Clear();
            }
        }

        private static void Serve(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                var reader = new StreamReader(stream);
                var writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\r\n" };
                string call = "";
                try
                {
                    while (call == "")
                    {
                        writer.Write("login: ");
                        call = reader.ReadLine()?.Trim().ToUpperInvariant();
                        if (call == null) return;
                    }
                    writer.WriteLine($"Hello {call}, this is the stand-in DX cluster");
                    lock (users) users.Add(writer);
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string[] parts = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
                        if (parts.Length == 0) continue;
                        string command = parts[0].ToLowerInvariant();
                        if (command == "bye" || command == "quit") break;
                        // Only dx, bye and quit are understood, so commands a real node accepts,
                        // such as sh/dx, get this reply.
                        if (command != "dx") { writer.WriteLine($"Sorry, unknown command {parts[0]}"); continue; }
                        if (parts.Length < 3 || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double freq))
                        {
                            writer.WriteLine("Error: usage dx FREQ CALL comment");
                            continue;
                        }
                        // Like real nodes, a frequency under 1000 is taken as MHz.
                        Add(new Spot { Spotter = call, Freq = freq < 1000 ? freq * 1000 : freq, Dx = parts[2].ToUpperInvariant(), Comment = parts.Length > 3 ? parts[3] : "", Time = DateTime.UtcNow });
                    }
                }
                catch (Exception) { }
                finally { lock (users) users.Remove(writer); }
            }
        }

        private static void Add(Spot spot)
        {
            string comment = spot.Comment.Length > 30 ? spot.Comment.Substring(0, 30) : spot.Comment;
            string line = string.Format(CultureInfo.InvariantCulture, "DX de {0,-10} {1,8:0.0}  {2,-12} {3,-30} {4:HHmm}Z", spot.Spotter + ":", spot.Freq, spot.Dx, comment, spot.Time);
            lock (spots)
            {
                spots.Add(spot);
                // Only the latest 100 spots are kept, while real nodes keep a spot history that
                // sh/dx can list.
                if (spots.Count > 100) spots.RemoveAt(0);
            }
            lock (users)
            {
                foreach (var user in users.ToList())
                {
                    try { user.WriteLine(line); } catch (Exception) { users.Remove(user); }
                }
            }
        }

        /// <summary>GET /cluster/xml: the held spots, newest first, one element per spot.</summary>
        public static bool HandleXml(HttpListenerContext ctx)
        {
            if (ctx.Request.Url.AbsolutePath != "/cluster/xml") return false;
            XElement doc;
            lock (spots)
            {
                doc = new XElement("spots", spots.AsEnumerable().Reverse().Select(s => new XElement("spot",
                    new XElement("spotter", s.Spotter),
                    new XElement("dx", s.Dx),
                    new XElement("frequency", s.Freq.ToString("0.0", CultureInfo.InvariantCulture)),
                    new XElement("comment", s.Comment),
                    new XElement("time", s.Time.ToString("yyyy-MM-ddTHH:mm:ssZ")))));
            }
            StandInServer.Reply(ctx, doc.ToString(), "text/xml");
            return true;
        }
    }
}
