/*
 * Prepares the main form when it loads. It fetches missing support files and makes sure a callsign
 * and the WebView2 runtime exist. It then fills lists, menus and voices, applies stored settings
 * to visibility and theme, starts cluster services and optional UDP listeners, and loads a
 * callsign list from disk. Form1_Load runs the whole sequence and calls the other methods here as
 * helpers, so their order inside it decides which settings each step sees. Settings are read
 * through RegistrySettings with `?? default` fallbacks, so a missing value becomes a default
 * instead of null.
 */
using System.Speech.Synthesis;
using StationMaster.Classes;
using System.Net;
using System.Diagnostics;
using Microsoft.Win32;

namespace BriveDex
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Recursively applies a dark palette to a control collection, starting from this.Controls.
        /// Each child's own children are styled first through the recursive call, then the child
        /// itself, so every nested control is reached once through its parent's loop.
        /// </summary>
        public void ChangeTheme(Control.ControlCollection container)
        {
            panel8.Show();
            Color backColor = Color.FromArgb(30, 30, 30);
            Color panelBackColor = Color.FromArgb(30, 30, 30);
            Color textBoxBackColor = Color.FromArgb(30, 30, 30);
            Color foreColor = Color.FromArgb(200, 200, 200);
            Color panelForeColor = Color.FromArgb(200, 200, 200);
            Color textBoxForeColor = Color.FromArgb(200, 200, 200);

            foreach (Control control in container)
            {
                ChangeTheme(control.Controls);

                // The check boxes inside groupBox1 are reset to unchecked and get AutoCheck false,
                // so clicks no longer toggle them; checkBoxLockTime is excluded by name and keeps
                // its state.
                foreach (Control groupBoxControl in groupBox1.Controls)
                {
                    if (groupBoxControl is CheckBox groupBoxCheckBox && groupBoxControl.Name != "checkBoxLockTime")
                    {
                        groupBoxCheckBox.Checked = false;
                        groupBoxCheckBox.FlatStyle = FlatStyle.Popup;
                        groupBoxCheckBox.TabStop = false;
                        groupBoxCheckBox.AutoCheck = false;
                    }
                }

                // The type tests form an else-if chain, so the first matching type decides the
                // styling. Any type not listed falls through to the final else and gets the
                // default back and fore colours.
                if (control is Panel)
                {
                    control.BackColor = panelBackColor;
                    control.ForeColor = panelForeColor;
                }
                else if (control is CheckBox checkBox)
                {
                    checkBox.ForeColor = Color.LightGray;
                    checkBox.FlatStyle = FlatStyle.Popup;
                    // Theming clears the check state of every other check box it reaches, so any
                    // earlier Checked value is lost when the dark theme is applied.
                    checkBox.Checked = false;
                    checkBox.BackColor = Color.FromArgb(30, 30, 30);
                }
                else if (control is Button button)
                {
                    button.BackColor = Color.DarkGray;
                    button.ForeColor = Color.Black;
                    button.FlatStyle = FlatStyle.Flat;
                    button.FlatAppearance.BorderColor = Color.Black;
                }
                else if (control is TextBox textBox)
                {
                    textBox.BackColor = textBoxBackColor;
                    textBox.ForeColor = textBoxForeColor;
                    textBox.BorderStyle = BorderStyle.FixedSingle;
                }
                else if (control is TabControl tabControlItem)
                {
                    // A fixed tab size of 0 by 1 pixel with flat buttons shrinks the tab headers
                    // to almost nothing. Calling SetWindowTheme with empty strings drops the
                    // visual style so the control draws with the dark colours.
                    tabControl.DrawMode = TabDrawMode.OwnerDrawFixed;
                    tabControlItem.Appearance = TabAppearance.FlatButtons;
                    tabControlItem.ItemSize = new Size(0, 1);
                    tabControlItem.SizeMode = TabSizeMode.Fixed;
                    tabControlItem.TabStop = false;
                    tabControlItem.Padding = new Point(0, 0);
                    SetWindowTheme(tabControlItem.Handle, "", "");
                }
                else if (control is Label)
                {
                    control.BackColor = backColor;
                    control.ForeColor = foreColor;
                }
                else if (control is TabPage tabPage)
                {
                    tabPage.BorderStyle = BorderStyle.None;
                }
                else if (control is TreeView)
                {
                    control.BackColor = backColor;
                    control.ForeColor = foreColor;
                }
                else if (control is RichTextBox)
                {
                    control.BackColor = backColor;
                    control.ForeColor = foreColor;
                }
                else if (control is MenuStrip)
                {
                    control.BackColor = backColor;
                    control.ForeColor = foreColor;
                }
                else if (control is ContextMenuStrip)
                {
                    control.BackColor = backColor;
                    control.ForeColor = foreColor;
                }
                else if (control is ToolStrip)
                {
                    control.BackColor = backColor;
                    control.ForeColor = foreColor;
                }
                else if (control is DataGridView grid)
                {
                    // The grid body uses 40,40,40 and the headers 50,50,50, with dark-gray
                    // selection. Row headers are hidden at the end, so their width and colours
                    // only show if they are made visible again.
                    grid.BackColor = Color.FromArgb(40, 40, 40);
                    grid.BackgroundColor = Color.FromArgb(40, 40, 40);
                    grid.DefaultCellStyle.BackColor = Color.FromArgb(40, 40, 40);
                    grid.DefaultCellStyle.ForeColor = Color.White;
                    grid.DefaultCellStyle.SelectionBackColor = Color.DarkGray;
                    grid.DefaultCellStyle.SelectionForeColor = Color.White;
                    grid.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(50, 50, 50);
                    grid.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
                    grid.ColumnHeadersDefaultCellStyle.Font = new Font("Segoe UI", 9f, FontStyle.Bold);
                    grid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
                    grid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
                    grid.RowsDefaultCellStyle.BackColor = Color.FromArgb(40, 40, 40);
                    grid.RowsDefaultCellStyle.ForeColor = Color.White;
                    grid.RowsDefaultCellStyle.SelectionBackColor = Color.DarkGray;
                    grid.RowsDefaultCellStyle.SelectionForeColor = Color.White;
                    grid.GridColor = Color.DarkGray;
                    grid.RowHeadersDefaultCellStyle.BackColor = Color.FromArgb(50, 50, 50);
                    grid.RowHeadersDefaultCellStyle.ForeColor = Color.White;
                    grid.RowHeadersWidth = 40;
                    grid.RowHeadersDefaultCellStyle.BackColor = Color.FromArgb(50, 50, 50);
                    grid.RowHeadersDefaultCellStyle.ForeColor = Color.White;
                    grid.RowHeadersVisible = false;
                }
                else
                {
                    control.BackColor = backColor;
                    control.ForeColor = foreColor;
                }
            }

            // These overrides run after the traversal because the loop would otherwise reset these
            // controls to the generic text and label colours.
            textBoxName.ForeColor = Color.DarkGray;
            textBoxComments.ForeColor = Color.DarkGray;
            labelQSOCounter.ForeColor = Color.Red;
            label10.ForeColor = Color.Red;
            label11.ForeColor = Color.Red;
            label12.ForeColor = Color.Red;
        }

        /// <summary>
        /// Startup sequence for the form; the order matters. The settings dialog must run before
        /// the callsign, name and grid fields are read, and combo boxes and menus are filled before
        /// the theme is applied so the new items get styled.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {

            // The delay is in milliseconds, so tooltips appear after two seconds of hovering.
            toolTip1.InitialDelay = 2000;
            string directory = AppDomain.CurrentDomain.BaseDirectory;
            // The DLL is looked up in the application base directory and downloaded only when it
            // is absent. A failed download is logged and loading carries on without it.
            var file = directory + "/libmp3lame.32.dll";
            if (!File.Exists(file))
            {
                Log("Downloading libmp3lame.32.dll");
                var downloadUri = new Uri("https://files.example/libmp3lame.32.dll");
                var localPath = directory + "/libmp3lame.32.dll";

                try
                {
                    using (var client = new WebClient())
                    {
                        client.DownloadFile(downloadUri, localPath);
                    }
                }
                catch (Exception ex)
                {
                    Log("Unable to download libmp3lame.32.dll: " + ex.Message);
                }
            }

            // A missing setting counts as an empty string. When both the amateur and the
            // non-amateur callsign are shorter than 3 characters (for example "M1"), the settings
            // dialog opens modally and blocks until it is closed.
            if ((RegistrySettings.GetSetting((RegistrySettings.SettingName.user_callsign)) ?? "").ToString().Length < 3)
            {
                if ((RegistrySettings.GetSetting((RegistrySettings.SettingName.user_nonamateurcallsign)) ?? "").ToString().Length < 3)
                { Form settings_form = new BriveDex.Settings(); settings_form.ShowDialog(); }
            }
            // The browser version string is not used; the call only serves as a probe, because it
            // throws WebView2RuntimeNotFoundException when the runtime is not installed.
            try
            {
                var version = Microsoft.Web.WebView2.Core.CoreWebView2Environment.GetAvailableBrowserVersionString(null);
            }
            catch (Microsoft.Web.WebView2.Core.WebView2RuntimeNotFoundException)
            {
                try
                {
                    var downloadUri = new Uri("https://go.microsoft.com/fwlink/p/?LinkId=2124703");
                    // GetTempFileName creates an empty .tmp file. The path is rewritten to end in
                    // .exe so Process.Start launches the downloaded installer.
                    var tempFilePath = Path.GetTempFileName().Replace(".tmp", ".exe");

                    using (var client = new WebClient())
                    {
                        client.DownloadFile(downloadUri, tempFilePath);
                        MessageBox.Show("Station Master requires the Edge (Browser) Runtime to work, please allow it to install after closing this message.", Application.ProductName);
                        var process = Process.Start(tempFilePath);
                        // WaitForExit blocks the UI thread until the installer exits, so the rest
                        // of the load waits for the install to finish.
                        process.WaitForExit();
                    }


                }
                catch (Exception ex)
                {
                    Log("ERROR: failed to install Edge Runtime " + ex.Message);
                }
            }

            listViewTelnet.View = System.Windows.Forms.View.Details;
            listViewTelnet.Columns.Add("Cluster", 150, HorizontalAlignment.Left);
            listViewTelnet.Columns.Add("Spotter", 120, HorizontalAlignment.Left);
            listViewTelnet.Columns.Add("Freq KHz", 110, HorizontalAlignment.Left);
            listViewTelnet.Columns.Add("Station", 110, HorizontalAlignment.Left);
            listViewTelnet.Columns.Add("Additional Info", 300, HorizontalAlignment.Left);
            listViewTelnet.Columns.Add("Time UTC", 100, HorizontalAlignment.Left);
            listViewTelnet.Columns.Add("Local Time", 100, HorizontalAlignment.Left);

            // The shutting_down flag is reset to false on every start.
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.shutting_down, false);

            // These values are stored upper-cased and trimmed, for example " m1abc " becomes
            // "M1ABC".
            my_callsign = (RegistrySettings.GetSetting((RegistrySettings.SettingName.user_callsign)) ?? "").ToString().ToUpper().Trim();
            my_name = (RegistrySettings.GetSetting((RegistrySettings.SettingName.user_name)) ?? "").ToString().ToUpper().Trim();
            qth = (RegistrySettings.GetSetting((RegistrySettings.SettingName.user_gridsquare)) ?? "").ToString().ToUpper().Trim();

            // A missing value defaults to "True", so the clock stays visible unless it is
            // explicitly disabled. A stored value that is not a boolean string makes bool.Parse
            // throw FormatException.
            if (!(bool.Parse((RegistrySettings.GetSetting((RegistrySettings.SettingName.show_clock_1)) ?? "True").ToString())))
            {
                labelClock.Hide();
            }

            if (!(bool.Parse((RegistrySettings.GetSetting((RegistrySettings.SettingName.show_clock_2)) ?? "True").ToString())))
            {
                labelClockUTC.Hide();
                labelUTC.Hide();
            }

            stationMasterToolStripMenuItem.Visible = false;
            ListAccountProfilesInMenu();
            ListSstvPresets();

            if (RegistrySettings.GetSetting(RegistrySettings.SettingName.dark_mode) == null)
            {
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.dark_mode, "False");
            }

            // monitor_ptt is forced to True on every start, whatever was stored before.
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.monitor_ptt, "True");

            // Merges radio_modes and then non_radio_modes without duplicates, keeping first-seen
            // order. For example, ["USB","LSB"] and ["USB","DIGI"] give USB, LSB, DIGI.
            List<string> allModes = new List<string>();

            foreach (string modeSpecification in radio_modes)
            {
                if (!allModes.Contains(modeSpecification))
                {
                    allModes.Add(modeSpecification);
                }
            }

            foreach (string non_radiomodeSpecification in non_radio_modes)
            {
                if (!allModes.Contains(non_radiomodeSpecification))
                {
                    allModes.Add(non_radiomodeSpecification);
                }
            }

            foreach (string mode in allModes)
            {
                comboBoxMODE.Items.Add(new ComboboxItem { Text = mode, Value = mode });
            }

            // A blank first entry lets the country box represent "no country selected" before the
            // country list is added.
            comboBoxDCXX.Items.Add(new ComboboxItem { Text = "", Value = "" });

            foreach (Dxcc.Country c in Dxcc.dxccListAs())
            {
                comboBoxDCXX.Items.Add(new ComboboxItem { Text = c.Name, Value = c.Id });
            }

            // The dark theme is applied only when dark_mode parses as true; earlier in this method
            // an unset value was stored as "False".
            if (bool.Parse((RegistrySettings.GetSetting((RegistrySettings.SettingName.dark_mode)) ?? "False").ToString()))
            {
                ChangeTheme(this.Controls);
            }

            // The digital S-meter labels and bars are hidden unless digital_s_meter is set to
            // true; the default is "False".
            if (!(bool.Parse((RegistrySettings.GetSetting((RegistrySettings.SettingName.digital_s_meter)) ?? "False").ToString())))
            {
                label5.Visible = false;
                label6.Visible = false;
                label7.Visible = false;
                label8.Visible = false;
                label9.Visible = false;

                label10.Visible = false;
                label11.Visible = false;
                label12.Visible = false;

                progressBarSMETER1.Visible = false;
                progressBarSMETER2.Visible = false;
            }

            if (!(bool.Parse((RegistrySettings.GetSetting((RegistrySettings.SettingName.digital_power_meter)) ?? "False").ToString())))
            {
                labelPOWER.Visible = false;
            }

            SetTabStopControls();
            // These two settings are cleared on every start. The non-amateur callsign is checked
            // earlier in this method, before it is cleared here.
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.user_nonamateurcallsign, "");
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.rig_control_limp_mode, false);
            treeView1.Cursor = this.DefaultCursor;
            tabControl.Cursor = this.DefaultCursor;
            flowLayoutPanelTABS.Cursor = this.DefaultCursor;
            // Buttons directly inside the tab panel get the form's default cursor, matching the
            // tree view and tab control set just above.
            foreach (Control c in flowLayoutPanelTABS.Controls)
            {
                if (c is Button b)
                {
                    c.Cursor = this.DefaultCursor;
                }
            }

            string user_name = (RegistrySettings.GetSetting((RegistrySettings.SettingName.user_name)) ?? "").ToString();
            string log_name = (RegistrySettings.GetSetting((RegistrySettings.SettingName.log_file_name)) ?? "dx_log.db").ToString();

            this.KeyPreview = true;
            // The text after '+' in ProductVersion is dropped, for example "1.2.3+abc" becomes
            // "1.2.3".
            appVersion = Application.ProductVersion.Split('+')[0];
            this.Text = "Station Master Desktop v" + appVersion + " - Active Log: " + (RegistrySettings.GetSetting((RegistrySettings.SettingName.log_file_name)) ?? "dx_log.db").ToString();
            this.BringToFront();
            this.Refresh();

            Log("Starting DX Cluster Telnet Client Thread");
            PopulateBandPlanBands();
            // The first cluster client always starts here. The second starts only when a cluster
            // username is configured.
            DXClusterService();
            if ((RegistrySettings.GetSetting(RegistrySettings.SettingName.cb_cluster_username) ?? "").ToString() != "")
            {
                DXClusterService_2();
            }
            // When no cluster XML URL is stored, a built-in feed URL is used.
            PullClusterXMLAsync((RegistrySettings.GetSetting(RegistrySettings.SettingName.dx_cluster_xml_url) ?? "http://dxlite.g7vjr.org/?xml=1").ToString());

            treeView1.ShowNodeToolTips = true;

            this.CenterToScreen();
            tabControl.SelectedIndex = 1;
            // The setting is cast to string, so a stored value of another type makes the cast
            // throw InvalidCastException. A missing value leaves the monitor timer off.
            timerRadioMonitor.Enabled = bool.Parse((string)(RegistrySettings.GetSetting((RegistrySettings.SettingName.rig_control_enabled)) ?? "False"));


            try
            {
                // A failure in SetStartup is logged and does not stop the load.
                SetStartup(true);
            }
            catch (Exception ex) { Log("Update to set as startup item " + ex.Message); }
            textBoxCalLSign.Text = (RegistrySettings.GetSetting((RegistrySettings.SettingName.user_callsign)) ?? "M1ABC").ToString().ToUpper().Trim();

            if (((RegistrySettings.GetSetting((RegistrySettings.SettingName.cloud_api_key)) ?? "").ToString()) != "")
            {
                ConnectedToCloud();
            }

            if (File.Exists(NotePadFile))
            {
                richTextBoxNotePad.Text = File.ReadAllText(NotePadFile);
            }
            // The ADIF listener needs the feature enabled (default true), a stored port and a
            // numeric port of at least 2333. For example, "2333" starts it, while "2000" or "abc"
            // do not.
            if (bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.enable_adif_server) ?? "True").ToString()))
            {
                if (RegistrySettings.GetSetting(RegistrySettings.SettingName.udp_server_port) != null)
                {
                    int adifUdpPort;
                    if (int.TryParse(RegistrySettings.GetSetting(RegistrySettings.SettingName.udp_server_port).ToString(), out adifUdpPort) && adifUdpPort >= 2333)
                    {
                        // The token source is kept in cancellationTokens so the listener can be
                        // cancelled later. The listener runs on a thread-pool task through
                        // Task.Run, and that task is kept in runningTasks.
                        CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
                        cancellationTokens.Add(_cancellationTokenSource);
                        var task = Task.Run(() => { StartADIFLogListner(_cancellationTokenSource.Token); });
                        runningTasks.Add(task);
                    }
                }
            }
            // The XML listener follows the same pattern as the ADIF one but needs a port of at
            // least 3444.
            if (bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.enable_xml_server) ?? "True").ToString()))
            {
                if (RegistrySettings.GetSetting(RegistrySettings.SettingName.xml_server_port) != null)
                {
                    int xmlUdpPort;
                    if (int.TryParse(RegistrySettings.GetSetting(RegistrySettings.SettingName.xml_server_port).ToString(), out xmlUdpPort) && xmlUdpPort >= 3444)
                    {
                        CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
                        cancellationTokens.Add(_cancellationTokenSource);
                        var task = Task.Run(() => { StartN1MMLogListner(_cancellationTokenSource.Token); });
                    }
                }
            }

            textBoxCalLSign.Focus();
            textBoxCalLSign.Clear();
            // The grid locator and operator callsign are appended to the title built earlier,
            // after the active log name.
            this.Text = this.Text + " - Grid Locator: " + (RegistrySettings.GetSetting((RegistrySettings.SettingName.user_gridsquare)) ?? "").ToString().ToUpper();
            this.Text = this.Text + " - Operator Callsign: " + (RegistrySettings.GetSetting((RegistrySettings.SettingName.user_callsign)) ?? "").ToString().ToUpper();
            linkLabel1.TabStop = false; linkLabel2.TabStop = false;

            if (bool.Parse((RegistrySettings.GetSetting((RegistrySettings.SettingName.dark_mode)) ?? "False").ToString()))
            {
                ChangeTheme(this.Controls);
            }
            StopRigControl();

            checkForUpdates();

            // Each of these defaults is written only when its setting is missing, so a value the
            // user chose is kept: callsign lookup on, eQSL upload on, QRZ upload off.
            if (RegistrySettings.GetSetting(RegistrySettings.SettingName.qrz_callsign_lookup_enabled) == null)
            {
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.qrz_callsign_lookup_enabled, true);
            }
            if (RegistrySettings.GetSetting(RegistrySettings.SettingName.eqsl_auto_contact_upload_enabled) == null)
            {
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.eqsl_auto_contact_upload_enabled, true);
            }
            if (RegistrySettings.GetSetting(RegistrySettings.SettingName.qrz_auto_contact_upload_enabled) == null)
            {
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.qrz_auto_contact_upload_enabled, false);
            }
            // The computer-voice tab page and its button are removed unless the normalized
            // callsign matches one of the two listed values.
            if (!new string[] { "ELSAVAN", "CYMEVEX" }.Contains(my_callsign))
            {
                this.tabControl.TabPages.Remove(this.tabControl.TabPages["tabPageComputerVoice"]);
                buttonCOMPUTERVOICE.Hide();
            }

            // The downloaded data replaces the local MASTER.SCP. On failure the error is logged
            // and any existing local copy is still read below.
            try
            {
                var downloadUri = new Uri("https://www.supercheckpartial.com/MASTER.SCP");
                var localPath = directory + "/MASTER.SCP";

                using (var client = new WebClient())
                {
                    File.WriteAllBytes(localPath, client.DownloadData(downloadUri));
                    Log("Super Check Partial Updated");
                }
            }
            catch (Exception ex)
            {
                Log("NOTICE: Super Check Partial Database update failed. " + ex.Message);
            }
            if (File.Exists(directory + "/MASTER.SCP"))
            {
                foreach (string line in File.ReadLines(directory + "/MASTER.SCP"))
                {
                    // Empty lines and lines starting with '#' are skipped; every other line is
                    // added as a callsign entry.
                    if (line.Length > 0 && !line.StartsWith("#"))
                    { superCheckPartial.Add(line); }
                }
                Log($"{superCheckPartial.Count} callsigns loaded from MASTER.SCP");
            }


            // SetMyQRZData contains no await, so it runs to completion before returning.
            if (MYQRZData == null)
            {
                SetMyQRZData();
            }
            // Installed voice names are listed, and the first one is selected when at least one
            // exists.
            using (SpeechSynthesizer synthesizer = new SpeechSynthesizer())
            {
                foreach (var voice in synthesizer.GetInstalledVoices())
                {
                    comboBoxSPEECH_VOICES.Items.Add(voice.VoiceInfo.Name);
                }
                if (comboBoxSPEECH_VOICES.Items.Count > 0)
                {
                    comboBoxSPEECH_VOICES.SelectedIndex = 0;
                }
            }
        }
        /// <summary>
        /// Builds the station's own callsign record from stored settings, upper-cased and trimmed.
        /// It has no awaits, so it runs synchronously despite being async.
        /// </summary>
        private async Task SetMyQRZData()
        {
            MYQRZData = new StationMaster.QrzAPI.Callsign();
            MYQRZData.call = (RegistrySettings.GetSetting((RegistrySettings.SettingName.user_callsign)) ?? "").ToString().ToUpper().Trim();
            MYQRZData.fname = (RegistrySettings.GetSetting((RegistrySettings.SettingName.user_name)) ?? "").ToString().ToUpper().Trim();
            MYQRZData.grid = (RegistrySettings.GetSetting((RegistrySettings.SettingName.user_gridsquare)) ?? "").ToString().ToUpper().Trim();
            MYQRZData.country = (RegistrySettings.GetSetting((RegistrySettings.SettingName.user_country)) ?? "").ToString().ToUpper().Trim();
            MYQRZData.grid = (RegistrySettings.GetSetting((RegistrySettings.SettingName.user_gridsquare)) ?? "").ToString().ToUpper().Trim();

            // Latitude and longitude are derived only for a 4- or 6-character locator such as
            // "IO91" or "IO91wm". Any other length, including empty, leaves them unset.
            if (MYQRZData.grid.Length == 6 || MYQRZData.grid.Length == 4)
            {
                Classes.LatLng latlng = Classes.MaidenheadLocator.LocatorToLatLng(MYQRZData.grid);
                MYQRZData.lat = latlng.Lat.ToString();
                MYQRZData.lon = latlng.Long.ToString();
            }
        }

        /// <summary>
        /// Runs fire-and-forget as async void and compares the remotely published version with the
        /// local one. Any exception is swallowed, so a network failure never reaches the user.
        /// </summary>
        private async void checkForUpdates()
        {
            try
            {
                string url = "https://api.example/version";
                using (HttpClient client = new HttpClient())
                {
                    string response = await (await client.GetAsync(url)).Content.ReadAsStringAsync();
                    Version latestVersion;
                    Version thisVersion;
                    // When both strings parse and the local version is newer, for example local
                    // 1.3.0 against remote 1.2.0, no notice is shown.
                    if (Version.TryParse(response.Trim(), out latestVersion) &&
                        Version.TryParse(Application.ProductVersion.Split('+')[0], out thisVersion) && thisVersion > latestVersion)
                    {
                        return;
                    }

                    // Any non-empty response that differs from the local version raises the
                    // balloon, including a newer remote version (1.4.0 against 1.3.0) or an
                    // unparsable string. Clicking the balloon triggers the update menu item.
                    if (!string.IsNullOrEmpty(response) && response.Trim() != Application.ProductVersion.Split('+')[0])
                    {
                        this.notifyIcon1.BalloonTipClicked += (sender, e) => { checkForUpdatesToolStripMenuItem1.PerformClick(); };
                        this.notifyIcon1.ShowBalloonTip(10000, "Update Station Master", "An update is available, disable your anti-virus to avoid the warnings.", ToolTipIcon.Info);
                    }
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Adds one menu item per SSTV preset. Each preset's inner dictionary is read by its first
        /// pair, whose key is a frequency in MHz and whose value is a mode; an empty inner
        /// dictionary would make First() throw.
        /// </summary>
        private void ListSstvPresets()
        {
            foreach (var entry in sstv_presets)
            {
                var menuItem = new ToolStripMenuItem(entry.Key);
                menuItem.Text = $"{entry.Key} - {entry.Value.Keys.First()} - {entry.Value.Values.First()}";
                menuItem.Click += (sender, e) =>
                {
                    if (SMRig != null)
                    {
                        SMRig.SetMode(entry.Value.First().Value);
                        // The key is multiplied by 1000 to get kHz, for example "14.230" becomes
                        // 14230. This only happens when a rig object exists; otherwise the user is
                        // asked to start rig control.
                        SMRig.SetFreqKHz(Convert.ToDouble(entry.Value.First().Key) * 1000);
                    }
                    else
                    {
                        MessageBox.Show("Please start Rig Control!", Application.ProductName);
                    }
                };

                presetsToolStripMenuItem.DropDownItems.Add(menuItem);
            }
        }
        /// <summary>
        /// Builds the profile menu: a default entry plus one entry per registry subkey. Choosing an
        /// entry stores it as the active callsign and restarts the application so every setting is
        /// read again under that profile.
        /// </summary>
        private void ListAccountProfilesInMenu()
        {
            try
            {
                // The active profile is briefly cleared so GetSetting reads the default profile's
                // callsign. It is then restored before anything else reads settings.
                string oldSubKey = RegistrySettings.get_active_callsign();
                RegistrySettings.set_active_callsign("");
                string defaultCallsign = (RegistrySettings.GetSetting((RegistrySettings.SettingName.user_callsign)) ?? "").ToString().ToUpper().Trim();
                RegistrySettings.set_active_callsign(oldSubKey);

                var defaultMenuItem = new ToolStripMenuItem(defaultCallsign);
                // "(active)" marks the default entry when no profile subkey is active, and marks a
                // subkey entry when its name equals the stored active one.
                defaultMenuItem.Text = $"{defaultCallsign} (default)" + (string.IsNullOrEmpty(oldSubKey) ? " (active)" : "");
                defaultMenuItem.Click += (sender, e) =>
                {
                    RegistrySettings.set_active_callsign("");
                    Application.Restart();
                };
                profileToolStripMenuItem.DropDownItems.Add(defaultMenuItem);

                string registryPath = "Software\\StationManager";
                // Profiles are the subkeys under this path in the current user's hive. When the
                // key does not exist, only the default entry appears.
                RegistryKey key = Registry.CurrentUser.OpenSubKey(registryPath);
                if (key != null)
                {
                    foreach (string subKeyName in key.GetSubKeyNames())
                    {
                        var menuItem = new ToolStripMenuItem(subKeyName);
                        menuItem.Text = $"{subKeyName}" + (oldSubKey == subKeyName ? " (active)" : "");
                        menuItem.Click += (sender, e) =>
                        {
                            RegistrySettings.set_active_callsign(subKeyName);
                            Application.Restart();
                        };
                        profileToolStripMenuItem.DropDownItems.Add(menuItem);
                    }
                }
            } catch(Exception ex) { Log("Error loading profile - " + ex.Message); }
        }

        /// <summary>
        /// Prefixes the message with the local short date and time and ends it with a newline
        /// before passing it to AddSpottedMe.
        /// </summary>
        private void AddClusterSpotMessage(string message)
        {
            AddSpottedMe(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + " " + message + Environment.NewLine);
        }


        /// <summary>
        /// Takes buttons, text boxes, check boxes, combo boxes and radio buttons that sit directly
        /// on a tab page out of the Tab order, together with their own child controls. Controls
        /// nested deeper, for example inside a panel, are not reached.
        /// </summary>
        private void SetTabStopControls()
        {
            foreach (TabPage tab in tabControl.TabPages)
            {
                foreach (Control control in tab.Controls)
                {
                    if (control is Button || control is TextBox || control is CheckBox || control is ComboBox || control is RadioButton)
                    {
                        foreach (Control control2 in control.Controls)
                        {
                            control2.TabStop = false;
                        }
                        control.TabStop = false;
                    }
                }
            }
        }

    }
}
