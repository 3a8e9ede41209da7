/*
 * Handles the main form's contact-entry and general-log work: log grid actions (delete, export,
 * upload), callsign lookup and worked-before colouring, placeholder text boxes, mode and follow
 * toggles, and the timers that poll connectivity, the cluster feed and cloud reporting. The
 * heartbeat tick is the hub: it sets Program.internetAvailable, which InternetAvailable and the
 * upload and cluster paths read, and on each tick it also refreshes the clocks, rig-control menu,
 * follow-button blink and auto-mapping. Grid operations set GeneralLogUIBusy while they run and
 * clear it on every exit path. QRZData_B is shared by the name box handler and AutoMapLastContact
 * as the current contact record.
 */
using System.Diagnostics;
using System.Xml;
using System.Xml.Linq;
namespace BriveDex
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Downloads the installer to a temp path, copies it to a fixed file name in the current
        /// working directory, starts it and exits so the update can replace the running program.
        /// Any failure (network, non-success status, file or process error) is shown in a message
        /// box and the application keeps running.
        /// </summary>
        public static async Task DownloadAndUpdateApplicationAsync()
        {
            try
            {
                Uri url = new Uri("https://updates.example/Setup.exe");
                string tempFilePath = Path.GetTempFileName();
                // GetTempFileName creates an empty .tmp file; swapping the extension gives a
                // second path ending in .exe, which is the one actually written.
                string filename = tempFilePath.Replace(".tmp", ".exe");

                using (var httpClient = new HttpClient())
                {
                    using (var response = await httpClient.GetAsync(url))
                    {
                        // Throws on a non-success status so an error page is never saved as the
                        // installer.
                        response.EnsureSuccessStatusCode();
                        using (var fileStream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None))
                        {
                            await response.Content.CopyToAsync(fileStream);
                        }
                    }
                }
                
                File.Copy(filename, "StationMasterUpdate.exe", true);
                Process.Start("StationMasterUpdate.exe");
                // Exit is called only after Process.Start returns, so the updater is already
                // launched when the form closes.
                Application.Exit();
            }
            catch (Exception ex)
            {
                MessageBox.Show("ERROR: " + ex.Message, Application.ProductName);
            }
        }
        /// <summary>
        /// Exports the general log to a fresh temp .adi file and opens it with whatever program the
        /// shell associates with that extension, falling back to Notepad.
        /// </summary>
        private void GeneralLogxlsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string tempFilePath = Path.GetTempFileName();
            string filename = tempFilePath.Replace(".tmp", ".adi");
            new SQLDataLayer().Dxlog().WriteToAdifFile(filename, false);
            // If no association exists, Process.Start throws and the Notepad attempt runs; a
            // failure there is ignored silently.
            try { Process.Start(filename); } catch (Exception)
            {
                Log("No program to open .adi files, will open in Notepad");
                try { Process.Start("notepad.exe", filename); }  catch(Exception) { }
            }
        }
        
        /// <summary>
        /// Confirms before deleting; GeneralLogUIBusy is cleared on the cancel path too so the grid
        /// is not left locked. Counters are refreshed only after all deletions finish.
        /// </summary>
        private async void DeleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GeneralLogUIBusy = true;
            if (MessageBox.Show("Are you sure?\n\nSelected contacts will be deleted from your local log, Station Master Cloud, and Qrz if you have Qrz integration enabled.", "Delete", MessageBoxButtons.YesNo) == DialogResult.No)
            {
                GeneralLogUIBusy = false;
                return;
            }
            await DeleteSelectedGeneralLogRowsAsync(dataGridView2);
            GeneralLogUIBusy = false;
            UpdateLogCounters();
        }
        /// <summary>
        /// Deletes each selected row from up to three places: the cloud copy, the local database,
        /// and the Qrz copy, then removes the grid row. A cloud_id or qrz_id of "0" or empty means
        /// the row was never sent there, so that remote delete is skipped.
        /// </summary>
        private async Task DeleteSelectedGeneralLogRowsAsync(DataGridView dgv)
        {
            GeneralLogUIBusy = true;
            StationMaster.SMCloudAPI smapi = new StationMaster.SMCloudAPI();
            if (dgv.SelectedRows.Count >= 1)
            {
                foreach (DataGridViewRow r in dgv.SelectedRows)
                {
                    //Delete from Cloud if Cloud
                    if (r.Cells["cloud_id"].Value.ToString() != "0" && r.Cells["cloud_id"].Value.ToString() != "")
                    {
                        Log($"Deleting log {r.Cells["cloud_id"].Value} from SM Cloud");
                        smapi.delete_contact((r.Cells["cloud_id"].Value.ToString()));
                    }
                    //Delete from local log
                    Log($"Deleting log {r.Cells["ID"].Value} from local log");
                    // The local delete runs for every row regardless of whether the remote deletes
                    // were attempted.
                    new SQLDataLayer().DeleteFromGeneralLog(r.Cells["ID"].Value.ToString());
                    // Pauses 100 ms between rows, so deleting 10 rows adds about one second.
                    await Task.Delay(100);
                    //Delete from Qrz if Qrz
                    if (r.Cells["qrz_id"].Value.ToString() != "0" && r.Cells["qrz_id"].Value.ToString() != "")
                    {
                        // The Qrz delete needs all three: a qrz_id, auto upload enabled in
                        // settings, and a non-empty API key. A missing setting defaults to "False"
                        // or empty, which skips the delete.
                        if (bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.qrz_auto_contact_upload_enabled) ?? "False").ToString()))
                        {
                            if (!String.IsNullOrEmpty((RegistrySettings.GetSetting(RegistrySettings.SettingName.qrz_api_key) ?? "").ToString()))
                            {

                                Log("Deleting log entry " + r.Cells["qrz_id"].Value.ToString() + " from Qrz");
                                StationMaster.QrzAPI.delete_contact(r.Cells["qrz_id"].Value.ToString());

                            }
                        }
                    }
                    // The grid row is removed after the stores are updated, using the row's
                    // current index.
                    dgv.Rows.RemoveAt(r.Index);
                }
            }
            GeneralLogUIBusy = false;
        }
        private void dataGridViewGeneralLoggins_KeyUp(object sender, KeyEventArgs e)
        {
            
        }
        private void dataGridViewGeneralLoggins_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        { 
            
        }
        /// <summary>
        /// Keeps QRZData_B.name_fmt in step with the name box, treating the word "name" as
        /// placeholder text: it is greyed and stored as an empty name. The check is a substring
        /// match, so any text containing "name" is handled the same way.
        /// </summary>
        private void textBoxName_TextChanged(object sender, EventArgs e)
        {
             if (QRZData_B == null)
            {
                // Creates the shared contact record on first use, since AutoMapLastContact and
                // other code may not have set it yet.
                QRZData_B = new StationMaster.QrzAPI.Callsign();
            }
            if (textBoxName.Text.Contains("name"))
            {
                // Placeholder grey is chosen per theme, dark grey on dark mode and light grey
                // otherwise; real text is white or black.
                if(bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.dark_mode) ?? "False").ToString()))
                {
                    textBoxName.ForeColor = System.Drawing.Color.DarkGray;
                }
                else
                {
                    textBoxName.ForeColor = System.Drawing.Color.LightGray;
                }
                QRZData_B.name_fmt = "";
            }
            else
            {
                if (bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.dark_mode) ?? "False").ToString()))
                {
                    textBoxName.ForeColor = System.Drawing.Color.White;
                }
                else
                {
                    textBoxName.ForeColor = System.Drawing.Color.Black;
                }
                QRZData_B.name_fmt = textBoxName.Text;
            }
        }

        /// <summary>
        /// Same placeholder colouring as the name box, for the word "comments", but nothing is
        /// stored in the contact record.
        /// </summary>
        private void textBoxComments_TextChanged(object sender, EventArgs e)
        {
            if (textBoxComments.Text.Contains("comments"))
            {
                if (bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.dark_mode) ?? "False").ToString()))
                {
                    textBoxComments.ForeColor = System.Drawing.Color.DarkGray;
                }
                else
                {
                    textBoxComments.ForeColor = System.Drawing.Color.LightGray;
                }
            }
            else
            {
                if (bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.dark_mode) ?? "False").ToString()))
                {
                    textBoxComments.ForeColor = System.Drawing.Color.White;
                }
                else
                {
                    textBoxComments.ForeColor = System.Drawing.Color.Black;
                }
            }
        }

        /// <summary>
        /// Clears the placeholder on focus so typing starts in an empty box; the Leave handler puts
        /// it back if the box is left empty.
        /// </summary>
        private void textBoxName_Enter(object sender, EventArgs e)
        {
            if (textBoxName.Text.Contains("name"))
            {
                textBoxName.Clear();
            }
        }

        private void textBoxComments_Enter(object sender, EventArgs e)
        {
            if (textBoxComments.Text.Contains("comments"))
            {
                textBoxComments.Clear();
            }
        }

        /// <summary>
        /// Restores the placeholder, which in turn triggers TextChanged to grey it and blank
        /// name_fmt.
        /// </summary>
        private void textBoxName_Leave(object sender, EventArgs e)
        {
            if (textBoxName.Text.Length == 0)
            {
                textBoxName.Text = "name";
            }
        }

        private void textBoxComments_Leave(object sender, EventArgs e)
        {
            if (textBoxComments.Text.Length == 0)
            {
                textBoxComments.Text = "comments";
            }
        }

        private void tabPage5_Paint(object sender, PaintEventArgs e)
        {
            
        }

        /// <summary>
        /// Flips rig control based on the stored setting rather than on the menu text; the menu
        /// label itself is refreshed by RigControlSetUI on the next heartbeat tick.
        /// </summary>
        private void toggleRigControlItsOnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.rig_control_enabled) ?? "False").ToString()))
            {
                StopRigControl();
            }
            else
            {
                StartRigControl();
            }
        }
        /// <summary>
        /// Paints the rig-control menu item from the stored setting: green-free "ON" styling that
        /// follows the theme, or a red background when off. It is called on every heartbeat tick,
        /// so setting changes show within one tick.
        /// </summary>
        private void RigControlSetUI()
        {
            if (bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.rig_control_enabled) ?? "False").ToString()))
            {
                toggleRigControlItsOnToolStripMenuItem.Text = "Rig Control is ON";
                if (bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.dark_mode) ?? "False").ToString()))
                {
                    toggleRigControlItsOnToolStripMenuItem.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
                    toggleRigControlItsOnToolStripMenuItem.ForeColor = System.Drawing.Color.White;
                }
                else
                {
                    toggleRigControlItsOnToolStripMenuItem.BackColor = Control.DefaultBackColor;
                    toggleRigControlItsOnToolStripMenuItem.ForeColor = Control.DefaultForeColor;
                }
            }
            else
            {
                toggleRigControlItsOnToolStripMenuItem.Text = "Rig Control is OFF";
                toggleRigControlItsOnToolStripMenuItem.BackColor = System.Drawing.Color.Red;
                toggleRigControlItsOnToolStripMenuItem.ForeColor = Control.DefaultForeColor;
            }
        }
        private void Form1_KeyPress(object sender, KeyPressEventArgs e)
        {

        }

        /// <summary>
        /// Asks before closing; answering No leaves the form open.
        /// </summary>
        private void exitToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            if (MessageBox.Show("Close Station Master ?", Application.ProductName, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {               
                Close();
            }
        }

        /// <summary>
        /// Runs the periodic work. First it probes a configurable URL (headers only, so the body is
        /// not downloaded) to set Program.internetAvailable; any exception, including a non-success
        /// status, counts as offline.
        /// </summary>
        private async void timerHeartBeat_TickAsync(object sender, EventArgs e)
        {
           try
            {
                using (HttpClient client = new HttpClient())
                {
                    HttpResponseMessage response = await client.GetAsync((RegistrySettings.GetSetting(RegistrySettings.SettingName.internet_check_url) ?? "http://www.google.com").ToString(), HttpCompletionOption.ResponseHeadersRead);
                    response.EnsureSuccessStatusCode();
                    Program.internetAvailable = true;
                    // internetLastState makes the connect and disconnect messages appear once per
                    // change rather than on every tick.
                    if (internetLastState == false)
                    {
                        internetLastState = true;
                        Log(" ** INTERNET CONNECTED ** ");
                    }
                }
            }
            catch
            {
                Program.internetAvailable = false;
                if (internetLastState == true)
                {
                    internetLastState = false;
                    Log(" !! LOST INTERNET !!");
                }
            }
            // Awaited before the UI refresh below, so a slow follow update delays the clock update
            // for that tick.
            await FollowIfFollowing();
            // Local time uses two-digit hours and UTC uses one-digit hours, so 09:05 local shows
            // as "09:05" while 9:05 UTC shows as "9:05".
            labelClock.Text = DateTime.Now.ToString("HH:mm");
            labelClockUTC.Text = DateTime.UtcNow.ToString("H:mm");
            if (checkBoxLockTime.Checked == false)
            {
                // Keeps the QSO start time tracking current UTC until the lock box is checked,
                // which freezes the value the user sees.
                dateTimeStartTime.Value = DateTime.UtcNow;
            }
            RigControlSetUI();
            if (_followStation != null)
            {
                // Blinks the follow button while following: each tick swaps WhiteSmoke and
                // LightGreen. From the MediumSeaGreen set when follow starts, the first tick gives
                // LightGreen, then WhiteSmoke, and so on.
                buttonFollow.BackColor = buttonFollow.BackColor == System.Drawing.Color.WhiteSmoke ? System.Drawing.Color.LightGreen : System.Drawing.Color.WhiteSmoke;
            }
            PollSSTVImages();
            AutoMapLastContact();
        }

        /// <summary>
        /// Shows the newest logged contact on the map when auto-map is on. It acts only when that
        /// contact's call differs from the callsign box, so the same contact is not looked up again
        /// on every tick.
        /// </summary>
        private async void AutoMapLastContact()
        {
            if (checkBoxAutoMapLastContact.Checked)
            {
                try
                {
                    var latest = new SQLDataLayer().GetLatestContact();
                    if (latest != null)
                    {
                        if (textBoxCalLSign.Text != latest["Call"].ToString())
                        {
                            if (bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.qrz_callsign_lookup_enabled) ?? "False").ToString()))
                            {
                                // Setting the callsign text fires textBoxCalLSign_TextChanged,
                                // which resets the worked indicators before the lookup runs.
                                textBoxCalLSign.Text = latest["Call"].ToString();
                                await GOClicked(false, false);
                                addPolyLineToWorkedMAP(MYQRZData, QRZData_B);
                            }
                            else
                            {
                                // Without online lookup, the contact record is built from the
                                // local log row's call, name, grid and country fields.
                                QRZData_B = new StationMaster.QrzAPI.Callsign();
                                QRZData_B.call = latest["Call"].ToString();
                                QRZData_B.name_fmt = latest["Name"].ToString();
                                QRZData_B.grid = latest["GridSquare"].ToString();
                                QRZData_B.country = latest["Country"].ToString();
                                textBoxCalLSign.Text = latest["Call"].ToString();
                                // Filling the name box fires textBoxName_TextChanged, which also
                                // writes the name into QRZData_B.name_fmt.
                                textBoxName.Text = latest["Name"].ToString();
                                textBoxComments.Text = latest["Comment"].ToString();
                                textBoxLOCATOR.Text = latest["GridSquare"].ToString();
                                addPolyLineToWorkedMAP(MYQRZData, QRZData_B);
                                // With no locator in the local row there is nothing to place on
                                // the map, so an online lookup is started to fill it.
                                if (string.IsNullOrEmpty(textBoxLOCATOR.Text))
                                {
                                    GOClicked(false, false);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log($"AutoMap Error: {ex}");
                }
            }
        }

        private void treeView1_MouseEnter(object sender, EventArgs e)
        {
            
        }

        private void treeView1_MouseLeave(object sender, EventArgs e)
        {
            
        }

        private void generalNonAmateruLogcsvToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void generalNonAmateurLogadifToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Uploads each selected log row to Qrz as an ADIF record. It stops early, clearing
        /// GeneralLogUIBusy each time, if the user cancels, the cached connectivity flag is false,
        /// or no API key is stored.
        /// </summary>
        private async void sendToQrzToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GeneralLogUIBusy = true;
            if (MessageBox.Show("Are you sure?", "Upload to Qrz", MessageBoxButtons.YesNo) == DialogResult.No)
            {
                GeneralLogUIBusy = false;
                return;
            }
            if (InternetAvailable() == false)
            {
                MessageBox.Show("Sorry no internet!, Aborted", Application.ProductName);
                GeneralLogUIBusy = false;
                return;
            }
            if (string.IsNullOrEmpty((RegistrySettings.GetSetting(RegistrySettings.SettingName.qrz_api_key) ?? "").ToString()))
            {
                MessageBox.Show("Please add your QRZ API Key in File > Settings", Application.ProductName);
                GeneralLogUIBusy = false;
                return;
            }
            if (dataGridView2.SelectedRows.Count >= 1)
            {
                
                foreach (DataGridViewRow r in dataGridView2.SelectedRows)
                {
                    // Each row's ADIF text is read from the database by its ID rather than built
                    // from the grid cells.
                    string adif = new SQLDataLayer().GetAdiItemFromLog(r.Cells["ID"].Value.ToString());
                    Log($"Uploading log entry {r.Cells["ID"].Value} to Qrz");
                    await StationMaster.QrzAPI.AddAdifToQRZAsync(adif);
                    // Waits 100 ms between uploads, in addition to waiting for each upload to
                    // finish.
                    await Task.Delay(100);
                    Log($"Upload complete for {r.Cells["ID"].Value}");
                }
                MessageBox.Show("Upload Complete", Application.ProductName);
            }
            else
            {
                MessageBox.Show("No Items selected", Application.ProductName);
            }
            GeneralLogUIBusy = false;
        }
        private void SetStartup(bool enabled = true)
        {
            
        }
        /// <summary>
        /// Donation links just open in the default handler through OpenUrl.
        /// </summary>
        private void payPalMeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenUrl("https://paypal.me/ExampleDonor");
        }

        private void payPalDonationhasFeeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenUrl("https://www.paypal.com/donate?hosted_button_id=YOUR_BUTTON_ID");
        }

        private void buyMeACoffeeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenUrl("https://www.buymeacoffee.com/ExampleDonor");
        }

        private void whyShouldIdToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show($"Developing software is both fun and stressful, small donations keep me motivated to add new features and fix bugs.\n\nWould you like to buy me a coffee now ?", Application.ProductName, MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                OpenUrl("https://www.buymeacoffee.com/ExampleDonor");
            }
        }

        /// <summary>
        /// Switches the sent-exchange field to the QSO counter label; the menu items below switch
        /// back to the text box with a preset value.
        /// </summary>
        private void serialNumberToolStripMenuItem_Click(object sender, EventArgs e)
        {
            textBoxContentSENT.Hide();
            labelQSOCounter.Show();
        }

        private void iTUZoneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            labelQSOCounter.Hide();
            textBoxContentSENT.Show();
            // Prefixes the stored ITU zone, with a default used when the setting is missing.
            textBoxContentSENT.Text = "ITU: " +
                (RegistrySettings.GetSetting(RegistrySettings.SettingName.user_ituzone) ?? "27").ToString();
        }
        private void richTextBox1_TextChanged(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Shows an empty text box for the user to type any fixed exchange value.
        /// </summary>
        private void otherFixedValueToolStripMenuItem_Click(object sender, EventArgs e)
        {
            labelQSOCounter.Hide();
            textBoxContentSENT.Show();
            textBoxContentSENT.Clear(); ;
        }

        private void cQZoneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            labelQSOCounter.Hide();
            textBoxContentSENT.Show();
            // Same as the ITU option, for the stored CQ zone with its own default.
            textBoxContentSENT.Text = "CQ: " +
                (RegistrySettings.GetSetting(RegistrySettings.SettingName.user_cqzone) ?? "14").ToString();
        }

        /// <summary>
        /// Needs exactly one selected row; zero or several rows show a message and nothing is
        /// searched.
        /// </summary>
        private void viewOperatorsQRZPageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dataGridView2.SelectedRows.Count != 1)
            {
                MessageBox.Show("Please select/hilight just 1 row to use this option", Application.ProductName);
                return;
            }
            SearchQrz(dataGridView2.SelectedRows[0].Cells["CALL"].Value.ToString());
        }

        private void googleSearchThisOperatorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dataGridView2.SelectedRows.Count != 1)
            {
                MessageBox.Show("Please select/hilight just 1 row to use this option", Application.ProductName);
                return;
            }
            SearchGoogle(dataGridView2.SelectedRows[0].Cells["CALL"].Value.ToString());                        
        }
        private void SearchGoogle(string callsign)
        {
            Browser1.Source = new Uri("https://www.google.com/search?q=" + callsign);
            tabControl.SelectedIndex = 0; // Browser 1 is assigned to tab 0 on UI
        }
        /// <summary>
        /// Fetches the cluster feed as XML and adds each spot to the band plan. Offline (per the
        /// cached flag) it returns without touching the network.
        /// </summary>
        private async Task PullClusterXMLAsync(string URLString = "http://dxcluster.example/?xml=1")
        {
            if (!InternetAvailable())
                return;
            try
            {
                // XDocument.Load from a URL is synchronous, so it runs on a worker thread to keep
                // the UI responsive during the download.
                XDocument xDocument = await Task.Run(() => XDocument.Load(URLString));
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xDocument.ToString());
                // Each child of the root element is one spot, read from its frequency, spotter, dx
                // and comment children; the spot time is local receive time, not a time from the
                // feed.
                foreach (XmlNode item in xmlDoc.DocumentElement!)
                {
                    ClusterSpot spot = new ClusterSpot
                    {
                        freq = item["frequency"].InnerText ?? "",
                        spotter_callsign = item["spotter"].InnerText ?? "",
                        dx_callsign = item["dx"].InnerText ?? "",
                        message = item["comment"].InnerText ?? "",
                        time = DateTime.Now
                    };
                    // A failure adding one spot is written to the console and the loop moves on to
                    // the next spot.
                    try
                    {
                        AddClusterSpotToBandPlan(spot.spotter_callsign, spot.dx_callsign, spot.freq, spot);
                    }
                    catch (Exception e) { Console.WriteLine(e.ToString()); }
                }
            }
            catch (Exception ex)
            {
                Log(ex.Message);
                // Any load or parse failure disables the cluster timer, so polling stops until
                // something enables it again.
                timerXMLCluster.Enabled = false;
                Log("Shutting down XML Cluster Service");
            }
        }

        /// <summary>
        /// Does nothing while transmitting. Otherwise it pulls the feed only in running log mode,
        /// but band map maintenance runs on every such tick.
        /// </summary>
        private async void timerXMLCluster_tick(object sender, EventArgs e)
        {
            if (pttDown) { return; }
            if (log_mode_running) { await PullClusterXMLAsync((RegistrySettings.GetSetting(RegistrySettings.SettingName.dx_cluster_xml_url) ?? "http://dxcluster.example/?xml=1").ToString()); }
            BandMapMaintenance();
        }

        /// <summary>
        /// Returns the flag cached by the heartbeat timer; it makes no network call, so it can be
        /// up to one tick out of date.
        /// </summary>
        public static bool InternetAvailable()
        {
            return Program.internetAvailable;
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            
        }

        /// <summary>
        /// With a stored cloud key, opens the user's profile page in the tab-1 browser. Without
        /// one, it shows the login dialog and saves the key only if it is longer than 16
        /// characters; a 16-character key is rejected.
        /// </summary>
        private void connectWithOthersviaCloudToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var api_key = RegistrySettings.GetSetting(RegistrySettings.SettingName.cloud_api_key);
            if (api_key != null && api_key.ToString() != "")
            {
                Browser5.Source = new Uri("https://cloud.example/" + (RegistrySettings.GetSetting(RegistrySettings.SettingName.user_callsign) ?? "").ToString());
                tabControl.SelectedIndex = 1; // Browser 5 is assigned to tab 1 on UI
            } else
            {
                using (StationMaster.FormCloudLogin frm = new StationMaster.FormCloudLogin())
                {
                    frm.ShowDialog();
                    if (!string.IsNullOrEmpty(frm.api_key) && frm.api_key.Length > 16) // Could check dashes in the correct place too with regex but this is probably good enough
                    {
                        // The length check runs on the untrimmed key, but the trimmed value is
                        // what gets saved.
                        RegistrySettings.SaveSetting(RegistrySettings.SettingName.cloud_api_key,frm.api_key.Trim());
                        ConnectedToCloud();
                        MessageBox.Show("Success!, You are now connected to Station Master Cloud", Application.ProductName);
                    } else
                    {
                        MessageBox.Show("Failed to connect to the Station Master Cloud!", Application.ProductName);
                    }
                }
            }
        }

        /// <summary>
        /// Normalises the callsign box (spaces removed, upper case), ignores calls under 3
        /// characters, then opens the cloud search and adds a timestamped line to the notepad.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            // Clean up the callsign box
            textBoxCalLSign.Text = textBoxCalLSign.Text.Replace(" ", "").Trim();
            if (textBoxCalLSign.Text.Length < 3) { return; }
            textBoxCalLSign.Text = textBoxCalLSign.Text.ToUpper().Trim();
            string callsign = textBoxCalLSign.Text;
            SearchSm(callsign);
            // Appending to the notepad fires its TextChanged handler, which saves the notes file.
            richTextBoxNotePad.AppendText($"{DateTime.Now.ToLongTimeString()} : {callsign} {Environment.NewLine}");            
        }
        private void SearchSm(string callsign)
        {
            // Selecting the text means the next keystroke replaces the old call.
            textBoxCalLSign.SelectAll();
            Log("Opening SM profile for " + callsign);
            // The search loads in the tab-1 browser but does not switch tabs; an invalid URI is
            // logged instead of thrown.
            try { Browser5.Source = new Uri("https://cloud.example/search?callsign=" + callsign); } catch(Exception) { Log("Error, unable to search SM"); }
        }

        private void labelSpotOnFrequency_Click(object sender, EventArgs e)
        {
            // Copying the spot into the callsign box fires its TextChanged reset, just as typing
            // would.
            textBoxCalLSign.Text = labelSpotOnFrequency.Text.Trim().ToUpper();
        }

        /// <summary>
        /// Cycles log_mode 1 to 2 to 3 and back to 1; any other value is left unchanged but the rig
        /// report below still runs.
        /// </summary>
        private void modeRunningToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (log_mode == 1) // Make running
            {
                log_mode = 2;
                modeRunningToolStripMenuItem.Text = "Mode: Running (calling CQ)";
            }
            else if (log_mode == 2) // Make listening
            {
                log_mode = 3;
                modeRunningToolStripMenuItem.Text = "Mode: Short Wave Listening (SWL)";
            }
            else if (log_mode == 3) // Clicked again, back to po
            {
                log_mode = 1;
                modeRunningToolStripMenuItem.Text = "Mode: Search && Pounce (calling into stations)";
            }
            if (InternetAvailable())
            {
                // When online, reports the new mode with the current frequency; a non-numeric
                // frequency or report error is ignored.
                try { ReportRigSettingsToCloud(double.Parse(textBoxFreq.Text)); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Enter starts the lookup without awaiting it, reloads the search lists and colours the
        /// call by worked status; it must come after TextChanged has reset the colour. Other keys
        /// refresh the partial-match list from 3 characters on, and shorter text clears it.
        /// </summary>
        private void textBoxCalLSign_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                _ = GOClicked(true, false);
                ReloadSearchLogsLists();
                StationWorked(textBoxCalLSign.Text);
            }
            if (e.KeyCode == Keys.Tab || e.KeyCode == Keys.Enter) { return; }
            if (textBoxCalLSign.Text.Length < 3)
            {
                dataGridView1.DataSource = null;
                return;
            }
            ReloadSearchLogsLists(true);
        }

        /// <summary>
        /// Saves the notepad on every change. When the notes file is missing, it first creates the
        /// application data folder and its Notes subfolder so the write has somewhere to go.
        /// </summary>
        private void richTextBoxNotePad_TextChanged(object sender, EventArgs e)
        {
            if (!File.Exists(NotePadFile))
            {
                if (!Directory.Exists(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Station Master"))
                {
                    Directory.CreateDirectory((System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Station Master"));
                }
                if (!Directory.Exists(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Station Master\\Notes"))
                {
                    Directory.CreateDirectory((System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Station Master\\Notes"));
                }
            }
            // Don't save big notes, only short ones
            if (richTextBoxNotePad.Lines.Count() < 500)
            {
                // At 500 lines or more nothing is written, so the file keeps the last version
                // saved while it was shorter.
                File.WriteAllLines(NotePadFile, richTextBoxNotePad.Lines);
            }
        }

        /// <summary>
        /// Values under 1000 are multiplied by 1000, so 3.5 becomes 3500 and 7 becomes 7000; values
        /// of 1000 or more and non-numeric text are left as typed.
        /// </summary>
        private void textBoxFreq_Leave(object sender, EventArgs e)
        {
            if (double.TryParse(textBoxFreq.Text, out var frequency))
            {
                if (frequency < 1000d) { textBoxFreq.Text = $"{frequency * 1000d}"; }
            }
        }

        /// <summary>
        /// Toggles follow mode. Clicking with the call already being followed turns it off, while a
        /// different call switches the target. The help message and log line are shown only when
        /// following starts.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            _followStation = textBoxCalLSign.Text.Trim().ToUpper() == _followStation ? null : textBoxCalLSign.Text.Trim().ToUpper();
            if (_followStation != null) {
                buttonFollow.BackColor = System.Drawing.Color.MediumSeaGreen;
                buttonFollow.Text = "FOLLOW";
                MessageBox.Show("Follow mode allows you to follow " +
                    "other Station Master operators arounds the bands," +
                    " check the Cloud tab to see who is on air and can be " +
                    "followed.\n\nEnter their callsign and click follow.\n\n\nClick the follow button again to turn OFF Follow Mode.", "Follow Mode");
            }
            else
            {
                buttonFollow.BackColor = System.Drawing.Color.WhiteSmoke;
                buttonFollow.Text = "FOLLOW";
                return;
            }
            Log("Follow set to : " + _followStation);
        }

        private void button6_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The report and the sync are in separate try blocks, so a failed report, such as from a
        /// non-numeric frequency, does not skip the sync.
        /// </summary>
        private void timerReportToCloud_Tick(object sender, EventArgs e)
        {
            try
            {
                ReportRigSettingsToCloud(double.Parse(textBoxFreq.Text));
            }
            catch (Exception ex)
            {
                Log("Error, unable to report to cloud: " + ex.Message);
            }
            try
            {
                AutoSyncFromCloud();
            }
            catch (Exception ex)
            {
                Log("Error, unable to auto sync from cloud: " + ex.Message);
            }
        }

        private async void AutoSyncFromCloud()
        {
            
        }

        /// <summary>
        /// Resets the worked indicators whenever the callsign changes: counter to zero and every
        /// check box in groupBox1, except the time lock, greyed, unchecked and made
        /// non-interactive, so they act as display-only flags until a lookup sets them.
        /// </summary>
        private void textBoxCalLSign_TextChanged(object sender, EventArgs e)
        {
            labelContactsCounter.Text = "0";
            // General visual reset
            foreach (Control C in groupBox1.Controls)
            {
                if (C is CheckBox)
                {      
                    if(C.Name== "checkBoxLockTime") { continue; }
                    C.BackColor=System.Drawing.Color.LightGray;
                    (C as CheckBox).Checked = false;
                    (C as CheckBox).FlatStyle = FlatStyle.Flat;
                    C.TabStop = false;
                    (C as CheckBox).AutoCheck = false;
                }
            }
            // Callsign Reset
            if (bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.dark_mode) ?? "False").ToString()))
            {
                textBoxCalLSign.ForeColor = System.Drawing.Color.White;
            }
            else
            {
                textBoxCalLSign.ForeColor = System.Drawing.Color.Black;
            }
        }
        /// <summary>
        /// Colours the callsign by worked status: red if already worked on the current band, purple
        /// if worked on some other band, otherwise the theme's normal colour. Calls under 3
        /// characters zero the counter, and a non-numeric frequency leaves the colour as it is.
        /// </summary>
        private async void StationWorked(string callsign)
        {
            if (callsign.Length < 3)
            {
                labelContactsCounter.Text = "0";
                return;
            }
            
            try
            {

                if (!double.TryParse(textBoxFreq.Text, out var frequency))
                {
                    return;
                }
                // Strips unit suffixes so the band matches the log's form; a band such as "20m"
                // becomes "20" and "70cm" becomes "70".
                string band = GetBandFromFreq(frequency).ToUpper().Replace("CM", "").Replace("M", "");

                // The band-specific check runs first so red wins when both checks would match.
                if (StationAlreadyWorked(callsign, band))
                {
                    textBoxCalLSign.ForeColor = System.Drawing.Color.Red;
                    return;
                }
                if (StationAlreadyWorked(callsign, null))
                {
                    textBoxCalLSign.ForeColor = System.Drawing.Color.Purple;
                    return;
                }
                if (bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.dark_mode) ?? "False").ToString()))
                {
                    textBoxCalLSign.ForeColor = System.Drawing.Color.White;
                }
                else
                {
                    textBoxCalLSign.ForeColor = System.Drawing.Color.Black;
                }
            }
            catch (Exception ex)
            {
                Log("Already worked check warn: " + ex.ToString());
            }
        }
    }
}
