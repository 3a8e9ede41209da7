// Stands for eQSL.cc's ADIF upload page (/qslcard/importADIF.cfm): checks EQSL_USER/EQSL_PSWD,
// keeps the QSOs of ADIFData and answers in eQSL's words ("records added", "Duplicate", "No match").
using System.Net;
using System.Text.RegularExpressions;

namespace StandIn
{
    public static class Eqsl
    {
        public static string User = "eqsl_user", Password = "eqsl_password";
        public static readonly List<Dictionary<string, string>> Received = new List<Dictionary<string, string>>();

        public static bool Handle(HttpListenerContext ctx)
        {
            if (!ctx.Request.Url.AbsolutePath.Equals("/qslcard/importADIF.cfm", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            var fields = StandInServer.Fields(ctx);
            fields.TryGetValue("EQSL_USER", out string user);
            fields.TryGetValue("EQSL_PSWD", out string password);
            if (!User.Equals(user, StringComparison.OrdinalIgnoreCase) || Password != password)
            {
                Page(ctx, "Error: No match on eQSL_User/eQSL_Pswd for date " + DateTime.UtcNow.ToString("yyyy-MM-dd"));
                return true;
            }
            var records = Regex.Split(fields.TryGetValue("ADIFData", out string adif) ? adif : "", "<eor>", RegexOptions.IgnoreCase)
                .Select(Record).Where(r => r.ContainsKey("CALL")).ToList();
            var lines = new List<string>();
            int added = 0;
            lock (Received)
            {
                foreach (var r in records)
                {
                    string Key(Dictionary<string, string> q) => string.Join("|", new[] { "CALL", "QSO_DATE", "BAND", "MODE" }.Select(k => q.TryGetValue(k, out var v) ? v.ToUpper() : "")) + "|" + (q.TryGetValue("TIME_ON", out var t) && t.Length >= 4 ? t.Substring(0, 4) : "");
                    if (Received.Any(q => Key(q) == Key(r)))
                    {
                        lines.Add($"Warning: {r["CALL"]} {Get(r, "QSO_DATE")} {Get(r, "BAND")} {Get(r, "MODE")} Bad record: Duplicate");
                        continue;
                    }
                    Received.Add(r);
                    added++;
                }
            }
            lines.Add($"Result: {added} out of {records.Count} records added");
            Page(ctx, string.Join("<BR>\r\n", lines));
            return true;
        }

        private static string Get(Dictionary<string, string> r, string name) => r.TryGetValue(name, out var v) ? v : "";

        /// <summary>The fields of one ADIF record, "&lt;NAME:len[:type]&gt;value", by upper-cased name.</summary>
        private static Dictionary<string, string> Record(string text)
        {
            var fields = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(text, @"<(\w+):(\d+)(?::\w)?>"))
            {
                int start = m.Index + m.Length, length = Math.Min(int.Parse(m.Groups[2].Value), text.Length - start);
                fields[m.Groups[1].Value.ToUpper()] = text.Substring(start, length);
            }
            return fields;
        }

        private static void Page(HttpListenerContext ctx, string body) =>
            StandInServer.Reply(ctx, "<HTML><HEAD><TITLE>eQSL ADIF Import</TITLE></HEAD><BODY>\r\n" + body + "<BR>\r\n</BODY></HTML>", "text/html");
    }
}
