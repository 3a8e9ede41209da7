// Replacement for M0LTE.AdifLib (ADIF file and contact record base classes), written from the callers.
using System.Globalization;

namespace M0LTE.AdifLib
{
    public class AdifFile
    {
    }

    public class AdifContactRecord
    {
        public Dictionary<string, string> Fields { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string Call { get => Get("CALL"); set => Set("CALL", value); }
        public string StationCallsign { get => Get("STATION_CALLSIGN"); set => Set("STATION_CALLSIGN", value); }
        public string RstSent { get => Get("RST_SENT"); set => Set("RST_SENT", value); }
        public string RstReceived { get => Get("RST_RCVD"); set => Set("RST_RCVD", value); }
        public string Band { get => Get("BAND"); set => Set("BAND", value); }
        public string Mode { get => Get("MODE"); set => Set("MODE", value); }
        public string FreqMHz { get => Get("FREQ"); set => Set("FREQ", value); }
        public string TxPower { get => Get("TX_PWR"); set => Set("TX_PWR", value); }
        public string GridSquare { get => Get("GRIDSQUARE"); set => Set("GRIDSQUARE", value); }
        public string MyGridSquare { get => Get("MY_GRIDSQUARE"); set => Set("MY_GRIDSQUARE", value); }

        /// <summary>UTC start from QSO_DATE (yyyyMMdd) and TIME_ON (HHmm or HHmmss); DateTime.MinValue when either is missing or unreadable.</summary>
        public DateTime QsoStart { get => GetTime("QSO_DATE", "TIME_ON"); set => SetTime("QSO_DATE", "TIME_ON", value); }
        public DateTime QsoEnd { get => GetTime("QSO_DATE_OFF", "TIME_OFF"); set => SetTime("QSO_DATE_OFF", "TIME_OFF", value); }

        private string Get(string name) => Fields.TryGetValue(name, out var value) ? value : null;

        private void Set(string name, string value)
        {
            if (value == null)
                Fields.Remove(name);
            else
                Fields[name] = value;
        }

        private DateTime GetTime(string dateField, string timeField)
        {
            string text = Get(dateField) + Get(timeField)?.PadRight(6, '0');
            return DateTime.TryParseExact(text, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out DateTime time) ? time : DateTime.MinValue;
        }

        private void SetTime(string dateField, string timeField, DateTime value)
        {
            Fields[dateField] = value.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
            Fields[timeField] = value.ToString("HHmmss", CultureInfo.InvariantCulture);
        }

        /// <summary>Parses one record of &lt;NAME:LEN[:TYPE]&gt;value fields, up to &lt;EOR&gt; or the end of the text.</summary>
        public static bool TryParse(string record, out AdifContactRecord adifContactRecord, out string error)
        {
            adifContactRecord = null;
            var result = new AdifContactRecord();
            int pos = 0;
            while ((pos = record.IndexOf('<', pos)) >= 0)
            {
                int close = record.IndexOf('>', pos);
                if (close < 0)
                {
                    error = $"unclosed tag at {pos}";
                    return false;
                }
                string[] tag = record.Substring(pos + 1, close - pos - 1).Split(':');
                string name = tag[0].Trim();
                if (name.Equals("EOR", StringComparison.OrdinalIgnoreCase))
                    break;
                if (tag.Length < 2 || !int.TryParse(tag[1], NumberStyles.None, CultureInfo.InvariantCulture, out int length) || close + 1 + length > record.Length)
                {
                    error = $"bad field <{name}> at {pos}";
                    return false;
                }
                result.Fields[name] = record.Substring(close + 1, length);
                pos = close + 1 + length;
            }
            adifContactRecord = result;
            error = null;
            return true;
        }
    }
}
