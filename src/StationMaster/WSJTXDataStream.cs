/*
 * Keeps a list of recent decodes read from the WSJT-X ALL.TXT file. A WinForms timer rereads the
 * whole file every minute, and the constructor also runs one read at once so data is filled
 * without waiting. Each read builds a fresh list and swaps it into data, which GetData hands out
 * as a reversed copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace StationMaster
{
    class WSJTXDataStream
    {
        /// <summary>
        /// One parsed line of ALL.TXT; every field but time is kept as its raw text token.
        /// </summary>
        public class entry
        {
            public DateTime time;
            public string tx_freq;
            public string mode;
            public string rx_tx;
            public string db;
            public string dt;
            public string audio_freq;
            public string to_call;
            public string from_call;
        }

        /// <summary>
        /// A WinForms timer raises Tick on the UI thread, so reads do not overlap GetData calls
        /// made from that thread.
        /// </summary>
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        List<entry> data = new List<entry>();

        public WSJTXDataStream()
        {
            Start();
            Timer_Tick(null, null);
        }

        public void Start()
        {
            timer.Interval = 60000; // 1 minute
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        async private void Timer_Tick(object sender, EventArgs e)
        {
            string username = System.Environment.UserName;
            // The path is built from the user name under C:\Users; if no file is there the tick
            // returns and data keeps its previous list.
            string path = "C:\\Users\\" + username + "\\AppData\\Local\\WSJT-X\\ALL.TXT";
            List<entry> tmpData = new List<entry>();

            if(!File.Exists(path))
            {
                return;
            }

            List<string> call_signs = new List<string>();

            // FileShare.ReadWrite lets the file open while another program still holds it open for
            // writing.
            using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (StreamReader streamReader = new StreamReader(fileStream))
                {
                    int totalCount = 0;
                    string line;
                    while ((line = streamReader.ReadLine()) != null)
                    {
                        totalCount++;

                        if (line != null)
                        {
                            // Tabs become spaces, DX and NA tokens are dropped, and three passes
                            // of halving double spaces collapse runs of up to eight spaces: 8 to 4
                            // to 2 to 1.
                            string normalized = line.Replace("\t", " ")
                                .Replace(" DX ", " ")
                                .Replace(" NA ", " ")
                                .Replace("  ", " ")
                                .Replace("  ", " ")
                                .Replace("  ", " ");

                            try
                            {
                                // A line counts only if its first token, underscores removed, has
                                // 12 characters, as 230406_172800 becomes 230406172800 and is
                                // parsed as yyMMddHHmmss. A line that fails to parse or has fewer
                                // than six tokens is skipped by the empty catch.
                                if (normalized.Split(" ")[0].Replace("_", "").Length == "230406172800".Length)
                                {
                                    entry dataEntry = new entry
                                    {
                                        time = DateTime.ParseExact(normalized.Split(" ")[0].Replace("_", ""), "yyMMddHHmmss", null),
                                        tx_freq = normalized.Split(" ")[1],
                                        rx_tx = normalized.Split(" ")[2],
                                        mode = normalized.Split(" ")[3],
                                        db = normalized.Split(" ")[4],
                                        dt = normalized.Split(" ")[5],
                                        audio_freq = normalized.Split(" ").Length > 6 ? normalized.Split(" ")[6] : "",
                                        to_call = normalized.Split(" ").Length > 7 ? normalized.Split(" ")[7].Replace("<", "").Replace(">", "") : "",
                                        from_call = normalized.Split(" ").Length > 8 ? normalized.Split(" ")[8].Replace("<", "").Replace(">", "") ?? "" : ""
                                    };

                                    // Only the first recent line per from_call is kept, and only
                                    // lines stamped within the last minute of DateTime.UtcNow
                                    // count, so file times are compared as UTC.
                                    if (!call_signs.Contains(dataEntry.from_call))
                                    {
                                        if (dataEntry.time > DateTime.UtcNow.AddMinutes(-1))
                                        {
                                            tmpData.Add(dataEntry);
                                            call_signs.Add(dataEntry.from_call);
                                        }
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        
                    }
                    // A file of more than 5000 lines is deleted after reading so the next read
                    // starts small; a failed delete is ignored.
                    if (totalCount > 5000) {
                        try {
                            System.IO.File.Delete(path);
                        } catch {

                        }
                        
                    }

                    data = tmpData;
                }
            }

        }

        public List<entry> GetData()
        {
            // Returns a copy so callers cannot change data, reversed so the last line read comes
            // first.
            List<entry> retData = new List<entry>(data);
            retData.Reverse();
            return retData;
        }
    }
}
