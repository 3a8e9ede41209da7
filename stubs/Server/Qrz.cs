// Stands in for QRZ.com: its XML data service (session login, callsign lookup from qrz_callsigns.csv)
// at /qrz/xml and its logbook API (INSERT and DELETE with the API key) at /qrz/logbook.
using System.Collections.Concurrent;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace StandIn
{
    public static class Qrz
    {
        public static string User = "qrz_user", Password = "qrz_password", ApiKey = "qrz_api_key";

        /// <summary>The logbook: each inserted ADIF record by its LOGID.</summary>
        public static readonly ConcurrentDictionary<string, string> Logbook = new ConcurrentDictionary<string, string>();

        private static readonly XNamespace ns = "http://xmldata.qrz.com";
        private static readonly ConcurrentDictionary<string, bool> sessions = new ConcurrentDictionary<string, bool>();
        private static long lastLogId = 100000000;
        private static Dictionary<string, Dictionary<string, string>> callsigns;

        public static bool Handle(HttpListenerContext ctx)
        {
            switch (ctx.Request.Url.AbsolutePath.TrimEnd('/'))
            {
                case "/qrz/xml":
                    StandInServer.Reply(ctx, "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\n" + Xml(StandInServer.Fields(ctx)), "text/xml");
                    return true;
                case "/qrz/logbook":
                    StandInServer.Reply(ctx, LogbookReply(StandInServer.Fields(ctx)));
                    return true;
                default:
                    return false;
            }
        }

        private static XElement Xml(Dictionary<string, string> fields)
        {
            var db = new XElement(ns + "QRZDatabase", new XAttribute("version", "1.34"));
            var session = new XElement(ns + "Session");
            string key = null;
            if (fields.TryGetValue("username", out string user))
            {
                if (user == User && fields.TryGetValue("password", out string password) && password == Password)
                {
                    key = Guid.NewGuid().ToString("N");
                    sessions[key] = true;
                }
                else
                {
                    session.Add(new XElement(ns + "Error", "Username/password incorrect "));
                }
            }
            else if (fields.TryGetValue("s", out key) && sessions.ContainsKey(key))
            {
                fields.TryGetValue("callsign", out string call);
                if (Callsigns().TryGetValue((call ?? "").Trim().ToUpper(), out var row))
                {
                    db.Add(new XElement(ns + "Callsign", row.Select(f => new XElement(ns + f.Key, f.Value))));
                }
                else
                {
                    session.Add(new XElement(ns + "Error", "Not found: " + call));
                }
            }
            else
            {
                key = null;
                session.Add(new XElement(ns + "Error", "Invalid session key"));
            }
            if (key != null)
            {
                // The real QRZ XML service's Count is the number of lookups the account has made
                // in the last day. This stub instead reports how many session keys it has handed
                // out since it started, and its SubExp is always "non-subscriber".
                session.Add(new XElement(ns + "Key", key), new XElement(ns + "Count", sessions.Count), new XElement(ns + "SubExp", "non-subscriber"));
            }
            session.Add(new XElement(ns + "GMTime", DateTime.UtcNow.ToString("ddd MMM d HH:mm:ss yyyy")));
            db.Add(session);
            return db;
        }

        /// <summary>The data file's rows by callsign, with name_fmt made from fname and name as QRZ does.</summary>
        private static Dictionary<string, Dictionary<string, string>> Callsigns()
        {
            if (callsigns == null)
            {
                var lines = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "qrz_callsigns.csv"));
                string[] header = lines[0].Split(',');
                callsigns = lines.Skip(1).Where(l => l.Trim().Length > 0).Select(l =>
                {
                    var row = header.Zip(l.Split(','), (h, v) => new KeyValuePair<string, string>(h, v)).ToDictionary(p => p.Key, p => p.Value);
                    row["name_fmt"] = row["fname"] + " " + row["name"];
                    return row;
                }).ToDictionary(r => r["call"].ToUpper());
            }
            return callsigns;
        }

        private static string LogbookReply(Dictionary<string, string> fields)
        {
            if (!fields.TryGetValue("KEY", out string key) || key != ApiKey)
            {
                return "RESULT=AUTH&REASON=invalid api key&COUNT=0";
            }
            fields.TryGetValue("ACTION", out string action);
            switch ((action ?? "").ToUpper())
            {
                case "INSERT":
                    fields.TryGetValue("ADIF", out string adif);
                    if (!Regex.IsMatch(adif ?? "", "<call:\\d+", RegexOptions.IgnoreCase))
                    {
                        return "RESULT=FAIL&REASON=missing call&COUNT=0";
                    }
                    string logId = Interlocked.Increment(ref lastLogId).ToString();
                    Logbook[logId] = adif;
                    return $"RESULT=OK&LOGID={logId}&COUNT=1";
                case "DELETE":
                    fields.TryGetValue("LOGIDS", out string logIds);
                    var ids = (logIds ?? "").Split(',').Select(i => i.Trim()).Where(i => i.Length > 0).ToList();
                    var missing = ids.Where(i => !Logbook.TryRemove(i, out _)).ToList();
                    string result = missing.Count == 0 ? "OK" : missing.Count == ids.Count ? "FAIL" : "PARTIAL";
                    return $"RESULT={result}&COUNT={ids.Count - missing.Count}" + (missing.Count > 0 ? "&LOGIDS=" + string.Join(",", missing) : "");
                default:
                    return "RESULT=FAIL&REASON=invalid action&COUNT=0";
            }
        }
    }
}
