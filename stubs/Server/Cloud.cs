// Stands for the Station Master cloud log API: QSO upsert/delete, the log download as ADIF, rig
// state reports and lookups, the club feed, and SSTV/MP3 uploads. Data is kept in memory.
using System.Globalization;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;

namespace StandIn
{
    public static class Cloud
    {
        public class Qso
        {
            public long Id;
            public string ApiKey;
            public DateTime CreatedAt;
            public Dictionary<string, string> Fields;
        }

        public class Upload
        {
            public string Kind, ApiKey, QsoId, FileName;
            public byte[] Data;
        }

        /// <summary>API key → the callsign of its account (a sign-in service is not rebuilt).</summary>
        public static readonly Dictionary<string, string> Accounts = new Dictionary<string, string> { ["standin-cloud-key-0001"] = "M1ABC" };
        public static readonly Dictionary<long, Qso> Qsos = new Dictionary<long, Qso>();
        public static readonly Dictionary<string, Dictionary<string, string>> RigStates = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
        public static readonly List<Upload> Uploads = new List<Upload>();
        private static long lastId = 1000;

        public static bool Handle(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath;
            if (!path.StartsWith("/api/"))
            {
                return false;
            }
            if (path.StartsWith("/api/rig_control/"))
            {
                lock (RigStates)
                {
                    RigStates.TryGetValue(WebUtility.UrlDecode(path.Substring("/api/rig_control/".Length)), out var state);
                    StandInServer.Reply(ctx, state == null ? "{\"error_message\":\"no rig state\"}" : Json(state), "application/json", state == null ? 404 : 200);
                }
                return true;
            }
            bool multipart = (ctx.Request.ContentType ?? "").StartsWith("multipart/form-data");
            var parts = multipart ? Multipart(ctx) : null;
            var fields = multipart ? parts.Where(p => p.FileName == null).ToDictionary(p => p.Name, p => Encoding.UTF8.GetString(p.Data)) : StandInServer.Fields(ctx);
            fields.TryGetValue("api_key", out string key);
            if (key == null || !Accounts.TryGetValue(key, out string account))
            {
                StandInServer.Reply(ctx, "{\"error_message\":\"Invalid api_key\"}", "application/json", 401);
                return true;
            }
            switch (path)
            {
                case "/api/qso/upsert":
                    {
                        var data = FromJson(fields["data"]);
                        lock (Qsos)
                        {
                            long.TryParse(data.TryGetValue("cloud_id", out var cid) ? cid : null, out long id);
                            if (!Qsos.TryGetValue(id, out var qso) || qso.ApiKey != key)
                            {
                                qso = new Qso { Id = ++lastId, ApiKey = key, CreatedAt = DateTime.UtcNow };
                                Qsos[qso.Id] = qso;
                            }
                            qso.Fields = data;
                            StandInServer.Reply(ctx, QsoJson(qso), "application/json");
                        }
                        return true;
                    }
                case "/api/qso/nuke":
                    {
                        lock (Qsos)
                        {
                            long.TryParse(fields.TryGetValue("qdo_id", out var qid) ? qid : null, out long id);
                            bool found = Qsos.TryGetValue(id, out var qso) && qso.ApiKey == key && Qsos.Remove(id);
                            StandInServer.Reply(ctx, "{\"deleted\":" + (found ? "true" : "false") + "}", "application/json", found ? 200 : 404);
                        }
                        return true;
                    }
                case "/api/rigcontrol/upsert":
                    {
                        var data = FromJson(fields["data"]);
                        data["station_callsign"] = account;
                        lock (RigStates)
                        {
                            RigStates[account] = data;
                        }
                        StandInServer.Reply(ctx, Json(data), "application/json");
                        return true;
                    }
                case "/api/download-log":
                    {
                        fields.TryGetValue("station_callsign", out string station);
                        DateTime from = fields.TryGetValue("days", out string days) ? DateTime.UtcNow.AddDays(-int.Parse(days)) : DateTime.MinValue;
                        var adif = new StringBuilder("Stand-in cloud log download\n<ADIF_VER:5>3.1.4 <EOH>\n");
                        lock (Qsos)
                        {
                            foreach (var q in Qsos.Values.Where(q => q.ApiKey == key && (string.IsNullOrEmpty(station) || Field(q, "station_callsign").Equals(station, StringComparison.OrdinalIgnoreCase)) && QsoTime(q) >= from))
                            {
                                adif.Append(Adif(q)).Append("\n");
                            }
                        }
                        StandInServer.Reply(ctx, adif.ToString(), "text/plain");
                        return true;
                    }
                case "/api/sstv/bulkupload":
                case "/api/mp3/bulkupload":
                    {
                        string kind = path.Split('/')[2];
                        fields.TryGetValue("qso_id", out string qsoId);
                        var files = parts?.Where(p => p.FileName != null).ToList() ?? new List<(string Name, string FileName, byte[] Data)>();
                        lock (Uploads)
                        {
                            Uploads.AddRange(files.Select(f => new Upload { Kind = kind, ApiKey = key, QsoId = qsoId, FileName = f.FileName, Data = f.Data }));
                        }
                        StandInServer.Reply(ctx, $"{files.Count} {kind} files uploaded", "text/plain");
                        return true;
                    }
            }
            if (path.StartsWith("/api/qso/latest_myclub/"))
            {
                int limit = int.Parse(path.Substring("/api/qso/latest_myclub/".Length));
                lock (Qsos)
                {
                    StandInServer.Reply(ctx, "[" + string.Join(",", Qsos.Values.OrderByDescending(q => q.Id).Take(limit).Select(QsoJson)) + "]", "application/json");
                }
                return true;
            }
            return false;
        }

        private static string Field(Qso q, string name) => q.Fields.TryGetValue(name, out var v) && v != null ? v : "";

        private static DateTime QsoTime(Qso q) =>
            DateTime.TryParseExact(Field(q, "TS"), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var ts) ? ts : q.CreatedAt;

        private static string QsoJson(Qso q)
        {
            double.TryParse(Field(q, "Freq"), NumberStyles.Float, CultureInfo.InvariantCulture, out double freq);
            return "{\"qdo_id\":" + q.Id + ",\"station_callsign\":" + Str(Field(q, "station_callsign")) + ",\"Call\":" + Str(Field(q, "Call")) +
                ",\"Mode\":" + Str(Field(q, "Mode")) + ",\"Freq\":" + freq.ToString(CultureInfo.InvariantCulture) + ",\"created_at\":" + Str(q.CreatedAt.ToString("s")) + "}";
        }

        /// <summary>One ADIF record; the cloud id goes out as APP_STATIONMASTER_ID and the kHz frequency as MHz.</summary>
        private static string Adif(Qso q)
        {
            var ts = QsoTime(q);
            double.TryParse(Field(q, "Freq"), NumberStyles.Float, CultureInfo.InvariantCulture, out double khz);
            var adif = new Dictionary<string, string>
            {
                ["CALL"] = Field(q, "Call"), ["QSO_DATE"] = ts.ToString("yyyyMMdd"), ["TIME_ON"] = ts.ToString("HHmmss"),
                ["BAND"] = Field(q, "Band"), ["FREQ"] = (khz / 1000).ToString(CultureInfo.InvariantCulture), ["MODE"] = Field(q, "Mode"),
                ["SUBMODE"] = Field(q, "SubMode"), ["RST_SENT"] = Field(q, "SNT"), ["RST_RCVD"] = Field(q, "RCV"), ["NAME"] = Field(q, "Name"),
                ["COMMENT"] = Field(q, "Comment"), ["GRIDSQUARE"] = Field(q, "GridSquare"), ["TX_PWR"] = Field(q, "Power"),
                ["STATION_CALLSIGN"] = Field(q, "station_callsign"), ["APP_STATIONMASTER_ID"] = q.Id.ToString(),
            };
            return string.Concat(adif.Where(f => f.Value != "").Select(f => $"<{f.Key}:{f.Value.Length}>{f.Value} ")) + "<EOR>";
        }

        private static Dictionary<string, string> FromJson(string json)
        {
            var serializer = new DataContractJsonSerializer(typeof(Dictionary<string, string>), new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true });
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                return new Dictionary<string, string>((Dictionary<string, string>)serializer.ReadObject(stream), StringComparer.OrdinalIgnoreCase);
            }
        }

        private static string Json(Dictionary<string, string> d) => "{" + string.Join(",", d.Select(kv => Str(kv.Key) + ":" + Str(kv.Value))) + "}";

        private static string Str(string s) => s == null ? "null" : "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r") + "\"";

        /// <summary>The parts of a multipart/form-data body: field name, file name (null for plain fields) and content.</summary>
        private static List<(string Name, string FileName, byte[] Data)> Multipart(HttpListenerContext ctx)
        {
            var latin1 = Encoding.GetEncoding(28591); // one char per byte, so file bytes survive the string split
            string boundary = "--" + ctx.Request.ContentType.Split(new[] { "boundary=" }, StringSplitOptions.None)[1].Trim('"');
            string body;
            using (var reader = new StreamReader(ctx.Request.InputStream, latin1))
            {
                body = reader.ReadToEnd();
            }
            var parts = new List<(string, string, byte[])>();
            foreach (string part in body.Split(new[] { boundary }, StringSplitOptions.None).Skip(1))
            {
                int headerEnd = part.IndexOf("\r\n\r\n");
                if (headerEnd < 0)
                {
                    continue; // the closing "--"
                }
                string headers = part.Substring(0, headerEnd);
                string content = part.Substring(headerEnd + 4, part.Length - headerEnd - 4 - 2); // minus the CRLF before the next boundary
                string Param(string name)
                {
                    var m = System.Text.RegularExpressions.Regex.Match(headers, "\\b" + name + "=\"?([^\";\r\n]*)\"?");
                    return m.Success ? m.Groups[1].Value : null;
                }
                parts.Add((Param("name"), Param("filename"), latin1.GetBytes(content)));
            }
            return parts;
        }
    }
}
