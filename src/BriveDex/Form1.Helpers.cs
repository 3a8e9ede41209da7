/*
 * Shared helpers for the main form. Log timestamps a line, shows it in richTextBox1 from any
 * thread and passes it to SMDebug. Other helpers start the ADIF and N1MM UDP log listeners, check
 * whether a station was worked, select tabs, open files or programs, speak text and pause painting
 * with WM_SETREDRAW. OpenFileInOS and SpeakWorksAsync report failures through Log, while launchApp
 * leaves exceptions to its callers.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Speech.Synthesis;
using StationMaster;
using StationMaster.Classes;

namespace BriveDex
{
    public partial class Form1
    {
        private string my_callsign;
        private string my_name;
        private string qth;
        private ClockForm clockForm;
        private WhoSpottedMe wsmeForm;
        private bool sdr_playing = false;
        private bool logLoadError = false;
        private bool GeneralLogUIBusy = false;

        // The browser tabs, created at run time by InitializeBrowserTabsAsync.
        private Microsoft.Web.WebView2.WinForms.WebView2 Browser1, Browser4, Browser5, BrowserDiscord, BrowserEarth, BrowserFB, BrowserGoogleMap, BrowserLightningMAP, BrowserPSKReporter, BrowserTelegram, BrowserWA;

        /// <summary>
        /// Used here only to send WM_SETREDRAW, with wParam switching painting off (0) or on (1).
        /// </summary>
        [DllImport("user32.dll")]
        private static extern nint SendMessage(nint hWnd, uint Msg, uint wParam, uint lParam);

        [DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
        private static extern int SetWindowTheme(IntPtr hWnd, string subApp, string idList);

        /// <summary>
        /// The Win32 WM_SETREDRAW message number.
        /// </summary>
        private const uint WM_SETREDRAW = 11u;

        /// <summary>
        /// The activity log: shown in richTextBox1, whichever thread calls, and passed to the debug log.
        /// </summary>
        private void Log(string message)
        {
            SMDebug.Log(message);
            string line = DateTime.Now.ToString("HH:mm:ss") + " " + message + Environment.NewLine;
            if (richTextBox1.InvokeRequired)
            {
                // BeginInvoke queues the append on the UI thread and returns at once, so a
                // background caller is not held up by the UI.
                richTextBox1.BeginInvoke((MethodInvoker)delegate { richTextBox1.AppendText(line); });
            }
            else
            {
                richTextBox1.AppendText(line);
            }
        }

        private void StartADIFLogListner(CancellationToken cancellationToken)
        {
            Log("Starting the ADIF log listener");
            // Wait blocks the calling thread until the listener task ends, which is expected to
            // happen through the cancellation token.
            new UDPListenerADIF().StartListenerAsync(cancellationToken).Wait();
        }

        private void StartN1MMLogListner(CancellationToken cancellationToken)
        {
            Log("Starting the N1MM log listener");
            new UDPListenerN1MM().StartListener(cancellationToken);
        }

        private bool StationAlreadyWorked(string callsign, string band)
        {
            // The check is per band, so a callsign worked on one band still counts as new on
            // another.
            return SQLDataLayer.StationWorked(callsign, band);
        }

        private void SlectTabByTabText(string tabText)
        {
            // Selects the first page whose text matches exactly, case included; if none matches,
            // the selection stays as it was.
            foreach (TabPage page in tabControl.TabPages)
            {
                if (page.Text == tabText)
                {
                    tabControl.SelectedTab = page;
                    return;
                }
            }
        }

        private void OpenFileInOS(string pathOrUrl)
        {
            try
            {
                // A failure to start is logged instead of thrown, so callers carry on.
                Process.Start(pathOrUrl);
            }
            catch (Exception ex)
            {
                Log("Unable to open " + pathOrUrl + " " + ex.Message);
            }
        }

        /// <summary>
        /// Starts a program in its folder; a missing program throws, which the callers report.
        /// </summary>
        private void launchApp(string exePath, string workingDir)
        {
            Process.Start(new ProcessStartInfo { FileName = exePath, WorkingDirectory = workingDir });
        }

        private async void button7_ClickAsync(object sender, EventArgs e, bool all)
        {
            // No hours means the whole log; otherwise the last hour, LogMaintenance's own default.
            await PerformMaintenanceAsync(all ? 0 : 1, all);
        }

        private async void SpeakWorksAsync(string text)
        {
            // The voice name is read here on the UI thread because the combo box is a control;
            // SelectedIndex -1 leaves it null, and the synthesizer's default voice is used.
            string voice = comboBoxSPEECH_VOICES.SelectedIndex >= 0 ? comboBoxSPEECH_VOICES.Items[comboBoxSPEECH_VOICES.SelectedIndex].ToString() : null;
            await Task.Run(() =>
            {
                try
                {
                    using (SpeechSynthesizer synthesizer = new SpeechSynthesizer())
                    {
                        if (voice != null)
                        {
                            synthesizer.SelectVoice(voice);
                        }
                        synthesizer.SetOutputToDefaultAudioDevice();
                        // Speak blocks until speech ends, which is why it runs on a pool thread;
                        // Log can be called from there because it marshals to the UI.
                        synthesizer.Speak(text);
                    }
                }
                catch (Exception ex)
                {
                    Log("Speech failed " + ex.Message);
                }
            });
        }

        private void DisableRedraw(Control control)
        {
            // Painting stays off until EnableRedraw is called, so the two calls must be paired.
            SendMessage(control.Handle, WM_SETREDRAW, 0u, 0u);
        }

        private void EnableRedraw(Control control)
        {
            SendMessage(control.Handle, WM_SETREDRAW, 1u, 0u);
            // Refresh repaints the changes made while painting was off, which would otherwise not
            // appear until the next repaint.
            control.Refresh();
        }
    }
}
