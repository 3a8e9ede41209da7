/*
 * Reads two DX cluster telnet feeds line by line, echoes every line to a text box, and turns each
 * DX spot not marked FT8, FT4, RTTY or CW into three things: a row in the shared listViewTelnet, a
 * ClusterSpot for the band plan, and a spotted-me message when the spotted call is ours. Both read
 * loops do all control work on the UI thread through Invoke. A separate loop sends queued lines of
 * our own spots to a cluster once a second until it is cancelled. CheckFreq polls the rig and can
 * retune the selected web SDR when the frequency changes.
 */
namespace BriveDex
{
    using System;
    using System.Windows.Forms;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Linq;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// A ComboBox shows what ToString returns, which is Text, while Value carries whatever object
    /// the caller attaches.
    /// </summary>
    public class ComboboxItem
    {
        public string Text { get; set; }
        public object Value { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }

    public partial class Form1 : Form
    {

        private static string NotePadFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Station Master\Notes\Notes.txt";
        private static bool pttDown = false;

        private static List<string> wavList = new List<string>();

        private static string currentRigMode = "LSB";
        private static bool webSdrManuallyMuted = false;

        private static bool haveMuted = false;

        // Telnet class - Thread 1 = cluster 2
        private async Task AsyncTelnetHandlerCluster2(string host, System.IO.StreamReader reader, CancellationToken cancellationToken)
        {
            string line = null;

            // Handle the server
            while (!cancellationToken.IsCancellationRequested)
            {
                line = null;
                try
                {
                    // A read failure, such as a reset connection, is logged and ends the reading.
                    line = await reader.ReadLineAsync();
                }
                catch (Exception ex)
                {
                    Log("ERROR: HAM Cluster 2 read failed: " + ex.Message);
                    break;
                };

                // ReadLineAsync yields null when the stream has no more lines; that case waits
                // below instead of handling a line.
                if (line != null)
                {

                    // Invoke runs the delegate on the UI thread and returns only once it has run,
                    // so lines are shown and parsed in arrival order.
                    this.richTextBox3.Invoke((MethodInvoker)delegate
                    {
                        richTextBox3.AppendText(line + Environment.NewLine);
                        richTextBox3.ScrollToCaret();

                        // Only lines starting with DX are parsed, and any containing FT8, FT4,
                        // RTTY or CW anywhere are skipped; every line is still appended to the
                        // text box above.
                        if (line.StartsWith("DX"))
                            if (!line.Contains("FT8") && !line.Contains("FT4") && !line.Contains("RTTY") && !line.Contains("CW"))
                            {
                                try
                                {
                                    try
                                    {

                                        // Example: "DX de K1ABC: 14250.0 DL1XYZ CQ CQ 1234Z"
                                        // splits into 8 tokens, giving spotter K1ABC once the
                                        // colon is trimmed, frequency 14250.0 and DX call DL1XYZ;
                                        // fewer than five tokens throws and is logged as a parse
                                        // error.
                                        string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                        string callsignSpotter = parts[2].Trim(':');
                                        string frequency = parts[3];
                                        string callsignDX = parts[4];

                                        // The message is the tokens between the DX call and the
                                        // last token: with 8 tokens, Skip(5).Take(2) gives "CQ
                                        // CQ".
                                        string messages = string.Join(" ", parts.Skip(5).Take(parts.Length - 6));
                                        // First four characters of the last token, 1234 in the
                                        // example; a shorter last token throws and is logged as a
                                        // parse error.
                                        string comment = parts.Last().Substring(0, 4);
                                        string localTime = "";
                                        // The HHmm text is read as UTC on today's date and shown
                                        // in local time, so 1234 becomes 14:34 on a machine two
                                        // hours ahead of UTC; text that does not parse leaves the
                                        // column empty.
                                        if (DateTime.TryParseExact(comment.TrimEnd('Z'), "HHmm", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out DateTime utcDateTime))
                                        {
                                            localTime = utcDateTime.ToLocalTime().ToString("HH:mm");

                                        }

                                        ListViewItem item = new ListViewItem(new[] { host, callsignSpotter, frequency, callsignDX, messages, comment, localTime });
                                        // The newest spot goes on top and rows past 1000 are cut
                                        // from the bottom, so the oldest drop off first.
                                        this.listViewTelnet.Items.Insert(0, item);
                                        while (this.listViewTelnet.Items.Count > 1000)
                                            this.listViewTelnet.Items.RemoveAt(this.listViewTelnet.Items.Count - 1);


                                        ClusterSpot spot = new ClusterSpot
                                        {
                                            spotter_callsign = callsignSpotter ?? "",
                                            dx_callsign = callsignDX ?? "",
                                            freq = frequency ?? "",
                                            time = DateTime.Now,
                                            message = messages ?? ""

                                        };

                                        // parts[4] is the spotted station: a spot of our own call goes to Who Spotted Me.
                                        if (callsignDX == my_callsign)
                                        {
                                            AddClusterSpotMessage(line);
                                        }

                                        AddClusterSpotToBandPlan(callsignSpotter ?? "", callsignDX ?? "", frequency ?? "", spot);

                                    }
                                    catch (Exception ele)
                                    {
                                        // A parse failure is logged with its stack trace, and the
                                        // loop goes on to the next line.
                                        Log("NOTICE: HAM Cluster 2 parse error :" + ele.ToString());
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Log("****************************************");
                                    Log("ERROR Parsing cluster 2 data for line:");
                                    Log(line);
                                    Log("----------------------------------------");
                                    Log(ex.Message);
                                    Log("****************************************");
                                }

                            }

                    });

                }
                else
                {
                    // At end of stream the loop waits 100 ms and reads again rather than stopping;
                    // only cancellation closes the reader and ends it.
                    await Task.Delay(100);

                    if (cancellationToken.IsCancellationRequested)
                    {
                        reader.Close();
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// One received spot: spotter_callsign is the spotter, dx_callsign the DX station, freq the
        /// frequency text as received.
        /// </summary>
        private class ClusterSpot
        {
            public String spotter_callsign;
            public String dx_callsign;
            public String message;
            public String freq;
            /// <summary>
            /// Local receipt time from DateTime.Now, not the spot's own time token.
            /// </summary>
            public DateTime time;
        }





        // Asynch for hamclsuter #1
        //
        private async Task AsyncTelnetHandlerCluster1(string host, System.IO.StreamReader reader, CancellationToken cancellationToken)
        {
            // Parses lines the same way as the cluster 2 handler, but raw lines go to richTextBox2
            // and log text names cluster 1.
            string line = null;

            // Handle the server
            while (!cancellationToken.IsCancellationRequested)
            {
                line = null;
                try
                {
                    line = await reader.ReadLineAsync();
                }
                catch (Exception ex)
                {
                    // A read exception ends the loop after logging; nothing here reopens the
                    // connection.
                    Log("ERROR: HAM Cluster 1 read failed: " + ex.Message);
                    break;
                };


                if (line != null)
                {

                    this.richTextBox1.Invoke((MethodInvoker)delegate
                    {
                        richTextBox2.AppendText(line + Environment.NewLine);
                        richTextBox2.ScrollToCaret();

                        if (line.StartsWith("DX"))
                            if (!line.Contains("FT8") && !line.Contains("FT4") && !line.Contains("RTTY") && !line.Contains("CW"))
                        {
                            try
                            {
                                try
                                {

                                    string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                    string callsignSpotter = parts[2].Trim(':');
                                    string frequency = parts[3];
                                    string callsignDX = parts[4];

                                    string messages = string.Join(" ", parts.Skip(5).Take(parts.Length - 6));
                                    string comment = parts.Last().Substring(0, 4);
                                    string localTime = "";
                                    if (DateTime.TryParseExact(comment.TrimEnd('Z'), "HHmm", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out DateTime utcDateTime))
                                    {
                                        localTime = utcDateTime.ToLocalTime().ToString("HH:mm");

                                    }

                                    ListViewItem item = new ListViewItem(new[] { host, callsignSpotter, frequency, callsignDX, messages, comment, localTime });
                                    this.listViewTelnet.Items.Insert(0, item);
                                    while (this.listViewTelnet.Items.Count > 1000)
                                        this.listViewTelnet.Items.RemoveAt(this.listViewTelnet.Items.Count - 1);


                                    ClusterSpot spot = new ClusterSpot
                                    {
                                        spotter_callsign = callsignSpotter ?? "",
                                        dx_callsign = callsignDX ?? "",
                                        freq = frequency ?? "",
                                        time = DateTime.Now,
                                        message = messages ?? ""

                                    };

                                    if (callsignDX == my_callsign)
                                    {
                                        AddClusterSpotMessage(line);
                                    }

                                    // Add the spot to the band plan.
                                    //
                                    AddClusterSpotToBandPlan(callsignSpotter ?? "", callsignDX ?? "", frequency ?? "", spot);

                                }
                                catch (Exception ele)
                                {
                                    Log("NOTICE: HAM Cluster 1 parse error :" + ele.ToString());
                                }
                            }
                            catch (Exception ex)
                            {
                                Log("****************************************");
                                Log("ERROR Parsing cluster 1 data for line:");
                                Log(line);
                                Log("----------------------------------------");
                                Log(ex.Message);
                                Log("****************************************");
                            }
                        }


                    });
                }
                else
                {
                    await Task.Delay(100);

                    if (cancellationToken.IsCancellationRequested)
                    {
                        reader.Close();
                        break;
                    }
                }
            }

        }

        // Send our own spots to a ham cluster (OurSpotList to #1, OurSpotList_11m to #2)
        //
        private Task SendOurSpots(System.IO.StreamWriter outputStream, List<string> ourSpotList, CancellationToken cancellationToken)
        {
            // Runs synchronously on the calling thread. Each pass writes every queued line with a
            // CRLF ending, flushes it and then clears the list in place, so callers must add to
            // this same list instance. The returned Task is already completed and comes back only
            // after cancellation.
            while (!cancellationToken.IsCancellationRequested)
            {
                foreach (string ourSpot in ourSpotList)
                {
                    outputStream.Write(ourSpot + "\r\n");
                    outputStream.Flush();
                }
                ourSpotList.Clear();
                // Sleep blocks the calling thread between passes, so cancellation can take up to a
                // second to be noticed.
                Thread.Sleep(1000);
            }
            outputStream.Close();
            return Task.CompletedTask;
        }


        /// <summary>
        /// Polls the rig once. Nothing is awaited, so the whole body runs on the caller's thread
        /// before returning.
        /// </summary>
        public async void CheckFreq()
        {
            try
            {
                int current_frequency = SMRig.GetFreqHz();

                // A reading of exactly this value stops rig control and returns before
                // current_freq is stored, so the previous reading stays.
                if (current_frequency == 123000000)
                {
                    StopRigControl();
                    return;
                }
                else if (current_frequency > 0)
                {
                    UpdateFrequencyBoxAndMeterValues(current_frequency);
                    // A missing setting counts as False, and a value that is not a boolean also
                    // skips the retune.
                    if (bool.TryParse((RegistrySettings.GetSetting(RegistrySettings.SettingName.sdr_auto_change_freq) ?? "False").ToString(), out bool sdr_auto_change))
                    {
                        // Example: last poll 14074000 and this poll 14250000 differ, so the SDR is
                        // retuned; an unchanged reading leaves it alone.
                        if (sdr_auto_change == true && current_freq != current_frequency)
                        {
                            // The SDR gets the textbox text parsed as a double and turned back
                            // into a string, not the Hz reading; text that does not parse skips
                            // the retune.
                            if (Double.TryParse(textBoxFreq.Text, out var search_freq))
                            {
                                // kick the frequnecy on the selected web sdr
                                SetSdr("" + search_freq, false);
                            }

                        }

                    }
                }
                // Stored for the next poll's comparison, including zero or negative readings that
                // skipped the update above.
                current_freq = current_frequency;

            }
            catch (Exception e2)
            {
                Log("Rig Control Error (error number 10002): " + e2.Message);
            }
        }

        /// <summary>
        /// Values follow the Win32 ShowWindow command codes; ShowMaximized and Maximize share 3.
        /// </summary>
        enum ShowWindowEnum
        {
            Hide = 0,
            ShowNormal = 1, ShowMinimized = 2, ShowMaximized = 3,
            Maximize = 3, ShowNormalNoActivate = 4, Show = 5,
            Minimize = 6, ShowMinNoActivate = 7, ShowNoActivate = 8,
            Restore = 9, ShowDefault = 10, ForceMinimized = 11
        };


    }
}
