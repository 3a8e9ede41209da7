/*
 * Runs the main form's menu, button and hover actions. These cover uploading selected log rows,
 * pulling the log from the cloud API and importing it as ADIF, exporting the log to CSV, sorting
 * the band-plan tree, running log maintenance, drawing contact lines on the map windows, and
 * launching or installing external tools. Each handler reads its settings from RegistrySettings at
 * the moment it runs. Map windows and helper forms are created again only after they have been
 * disposed; otherwise the existing instance is reused. Several handlers set GeneralLogUIBusy while
 * they work, and maintenance raises Program.refreshGeneralLogFlag when it finishes.
 */
using StationMaster;
using StationMaster.Classes;
using StationMaster.Interfaces;
using System.Diagnostics;
using System.IO.Compression;
using System.Net;

namespace BriveDex
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Asks for confirmation, checks the internet connection and checks that an eQSL username
        /// is stored. It then uploads each selected row of dataGridView2 by the value in its ID
        /// column, one row after another. GeneralLogUIBusy is cleared on each early return as well
        /// as at the end, so a cancelled or refused upload does not leave the flag set.
        /// </summary>
        private async void sendToEQSLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GeneralLogUIBusy = true;
            DialogResult dialogResult = MessageBox.Show("Are you sure?", "Upload to eQSL", MessageBoxButtons.YesNo);
            if (dialogResult == DialogResult.No)
            {
                GeneralLogUIBusy = false;
                return;
            }
            if (!InternetAvailable())
            {
                MessageBox.Show("Sorry no internet!, Aborted", Application.ProductName);
                GeneralLogUIBusy = false;
                return;
            }
            // A missing setting becomes "" through ??, so the emptiness check below covers both
            // null and blank values. Only the username is tested here, even though the message
            // also mentions the password.
            var username = (RegistrySettings.GetSetting(RegistrySettings.SettingName.eqsl_username) ?? "").ToString();
            if (string.IsNullOrEmpty(username))
            {
                MessageBox.Show("Please add your eQSL username and password in File > Settings", Application.ProductName);
                GeneralLogUIBusy = false;
                return;
            }
            if (dataGridView2.SelectedRows.Count >= 1)
            {
                foreach (DataGridViewRow row in dataGridView2.SelectedRows)
                {
                    // Upload each contact to Eqsl
                    StationMaster.Classes.Eqsl.UploadContactById(row.Cells["ID"].Value.ToString());
                    // Awaiting the delay hands control back to the UI thread between rows, so the
                    // form keeps handling messages during a large upload.
                    await Task.Delay(100);
                    Log($"Upload to eQSL complete for {row.Cells["ID"].Value}");
                }
                // The number shown is the count of selected rows, not a count of uploads confirmed
                // by the service.
                MessageBox.Show($"eQSL Upload Complete for {dataGridView2.SelectedRows.Count} contacts", Application.ProductName);
            }
            else
            {
                MessageBox.Show("No Items selected", Application.ProductName);
            }
            GeneralLogUIBusy = false;
        }

        private void restartToolStripMenuItem_Click_2(object sender, EventArgs e)
        {
            Application.Restart();
        }

        /// <summary>
        /// Downloads the whole cloud log for the stored callsign into a timestamped .adif file next
        /// to the executable, then imports it. ImportLogFromCloudLastNDaysAsync sends a days
        /// parameter; this handler does not. It uses WebClient to write straight to disk and then
        /// reads the file back for the import.
        /// </summary>
        private async void pullFromCloudToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var cloud_api_key = (RegistrySettings.GetSetting(RegistrySettings.SettingName.cloud_api_key) ?? "").ToString();
            // If no cloud API key is stored, the handler shows a message and returns before
            // building any URL or making a network call.
            if (cloud_api_key == "")
            {
                MessageBox.Show("Please connect to cloud to do this.", "Cloud Error");
                return;
            }
            // The callsign is upper-cased; if the setting is missing, the query carries an empty
            // station_callsign value.
            string stationCallsign = (RegistrySettings.GetSetting(RegistrySettings.SettingName.user_callsign) ?? "").ToString().ToUpper();
            Log("Downloading log from cloud");
            string userAppDataPath = AppDomain.CurrentDomain.BaseDirectory; // The current directory

            // Define the URL from which to download the file
            Uri url = new Uri((RegistrySettings.GetSetting(RegistrySettings.SettingName.cloud_api_url) ?? "https://station-master.example") + "/api/download-log" +
                                        "?api_key=" + cloud_api_key +
                                        "&station_callsign=" + stationCallsign + "");

            // The tick count makes each downloaded file name unique, so repeated pulls do not
            // overwrite earlier files.
            var localFilename = $"{userAppDataPath}/my-log-{DateTime.Now.Ticks}.adif";

            try
            {
                using (var webClient = new WebClient())
                {
                    await webClient.DownloadFileTaskAsync(url, localFilename);
                    Log("Importing Log");
                    // Reading the file and running importAdifLog happen on a thread-pool thread.
                    // The UI stays responsive, but importAdifLog runs off the UI thread here.
                    await Task.Run(() =>
                    {
                        // Read the file content
                        string fileContent = File.ReadAllText(localFilename);

                        // Call the importAdifLog function with the file content
                        importAdifLog(fileContent);
                    });
                }
            }
            catch (Exception ex)
            {
                // Any failure during the download, the file read or the import ends up in this one
                // dialog.
                MessageBox.Show("Error downloading the log: " + ex.Message, "Download Error");
            }
        }

        private async void pullFromCloudlast10DaysToolStripMenuItem_Click(object sender, EventArgs e)
        {
            await ImportLogFromCloudLastNDaysAsync(10);
        }

        /// <summary>
        /// Shared by the 10, 30 and 90 day menu items. It applies the same key and callsign
        /// handling as the full pull and adds days to the query. The body is read as a string,
        /// saved to a timestamped file, and then imported from the in-memory string rather than
        /// from the file.
        /// </summary>
        private async Task ImportLogFromCloudLastNDaysAsync(int days = 10)
        {
            var cloud_api_key = (RegistrySettings.GetSetting(RegistrySettings.SettingName.cloud_api_key) ?? "").ToString();
            if (cloud_api_key == "")
            {
                MessageBox.Show("Please connect to cloud to do this.", "Cloud Error");
                return;
            }
            string stationCallsign = (RegistrySettings.GetSetting(RegistrySettings.SettingName.user_callsign) ?? "").ToString().ToUpper();
            Log("Downloading log from cloud");
            string userAppDataPath = AppDomain.CurrentDomain.BaseDirectory; // The current directory

            // Define the URL from which to download the file
            string downloadUrl = (RegistrySettings.GetSetting(RegistrySettings.SettingName.cloud_api_url) ?? "https://station-master.example") + "/api/download-log" +
                                 "?api_key=" + cloud_api_key + "&days=" + days +
                                 "&station_callsign=" + stationCallsign + "";

            var localFilename = $"{userAppDataPath}/my-log-{DateTime.Now.Ticks}.adif";

            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    HttpResponseMessage response = await httpClient.GetAsync(downloadUrl);
                    // A non-success HTTP status is only written to the log; only exceptions reach
                    // the error dialog below.
                    if (response.IsSuccessStatusCode)
                    {
                        string logContent = await response.Content.ReadAsStringAsync();
                        // Assuming the server responds with the content directly as text.
                        await File.WriteAllTextAsync(localFilename, logContent);
                        Log("Importing Log");
                        // The import is given logContent directly, so the file written above is a
                        // saved copy and is not read back.
                        await Task.Run(() => importAdifLog(logContent));
                    }
                    else
                    {
                        Log("Failed to download the log from cloud.");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error downloading the log: " + ex.Message, "Download Error");
            }
        }

        private void button33_Click(object sender, EventArgs e)
        {
            SlectTabByTabText("Computer Voice");
        }

        /// <summary>
        /// Exports the whole log table to a temp path and opens it with the shell's default .csv
        /// handler. GetTempFileName creates an empty .tmp file, and the export goes to the same
        /// name with ".tmp" replaced, e.g. "tmpAB12.tmp" becomes "tmpAB12.csv".
        /// </summary>
        private void allColumnsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var CSVfilePath = Path.GetTempFileName().Replace(".tmp", ".csv");
            new SQLDataLayer().Dxlog().WriteToCsvFile(CSVfilePath);
            try
            {
                // Assuming the CSV file is associated with a spreadsheet application by default
                Process.Start(new ProcessStartInfo(CSVfilePath) { UseShellExecute = true });
            }
            catch (Exception)
            {
                // If no application is registered for .csv, Notepad opens the file instead. A
                // failure to start Notepad is swallowed with no further message.
                Log("No program to open .csv files, will open in Notepad");
                try
                {
                    Process.Start("notepad.exe", CSVfilePath);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Works the same way as the full export, but WriteCallandTimeToCsvFile writes only the
        /// call and time data.
        /// </summary>
        private void justCallAndTimecsvToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var CSVfilePath = Path.GetTempFileName().Replace(".tmp", ".csv");
            new SQLDataLayer().Dxlog().WriteCallandTimeToCsvFile(CSVfilePath);
            try
            {
                // Assuming the CSV file is associated with a spreadsheet application by default
                Process.Start(new ProcessStartInfo(CSVfilePath) { UseShellExecute = true });
            }
            catch (Exception)
            {
                Log("No program to open .csv files, will open in Notepad");
                try
                {
                    Process.Start("notepad.exe", CSVfilePath);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Flips the stored dark_mode value, stops rig control and restarts the application, so the
        /// new theme is applied at startup. A missing setting reads as "False", so the first use
        /// turns dark mode on. Any stored text other than True or False makes bool.Parse throw.
        /// </summary>
        private void toggleDarkModeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.dark_mode) ?? "False").ToString()))
            {
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.dark_mode, false);
                StopRigControl();
                Application.Restart();
            }
            else
            {
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.dark_mode, true);
                StopRigControl();
                Application.Restart();
            }
        }

        /// <summary>
        /// Any key pressed in the start-time picker ticks the lock box, which keeps the start time
        /// the user typed.
        /// </summary>
        private void dateTimeStartTime_KeyDown(object sender, KeyEventArgs e)
        {
            checkBoxLockTime.Checked = true;
        }

        /// <summary>
        /// The hover handlers show their text on the hovered control through the shared toolTip1.
        /// Each one casts sender to Control, so they must only be wired to control events.
        /// </summary>
        private void labelContactsCounter_MouseHover(object sender, EventArgs e)
        {
            toolTip1.Show("Previous Qso Counter", (Control)sender);
        }

        private void labelQSOCounter_MouseHover(object sender, EventArgs e)
        {
            toolTip1.Show("Contest value to give out, right click for more options.", (Control)sender);
        }

        private void textBoxContentSENT_MouseHover(object sender, EventArgs e)
        {
            toolTip1.Show("Contest value to give out, right click for more options.", (Control)sender);
        }

        private void textBoxContentRecieved_MouseHover(object sender, EventArgs e)
        {
            toolTip1.Show("Contest value received.", (Control)sender);
        }

        private void checkBoxLockTime_MouseHover(object sender, EventArgs e)
        {
            toolTip1.Show("QSO Start Time Lock, only check if entering QSO times manually. Normally this should be unticked.", (Control)sender);
        }

        private void button1_MouseHover(object sender, EventArgs e)
        {
            toolTip1.Show("This is a BETA feature that will only work with radios that present a sound card `AUDIO CODEC` to the computer.\n\nDuring a QSO, click this button to start recording the sound from the radio, it will record for a few minutes and then stop.\n\nYou may start and stop the recording as many times as you like during a QSO.\n\nClicking Log will cause the recording to stop and any MP3 recorded to be uploaded to Station Master Cloud and attached to that QSO\n\nYou and others will be able to listen back to all the recordings", (Control)sender);
        }

        private void button2_MouseHover(object sender, EventArgs e)
        {
            toolTip1.Show("Click to clear all MP3 recordings for the current QSO, the recording in progress will not be deleted.", (Control)sender);
        }

        private void exitStationMasterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void tabPageTelnet_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Opens the log folder through the shell. If that throws, the path is copied to the
        /// clipboard and shown in a message instead.
        /// </summary>
        private void openDatabaseLocationToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            try
            {
                string path = SQLDataLayer.LogFolder;
                Process.Start(new ProcessStartInfo()
                {
                    FileName = path,
                    UseShellExecute = true
                });
            }
            catch (Exception)
            {
                string path = SQLDataLayer.LogFolder;
                Clipboard.SetText(path);
                MessageBox.Show($"The location of your log files is: '{path}'. This location has been copied to your clipboard.");
            }
        }

        /// <summary>
        /// Highlights and re-orders the children of each top-level node, using textBoxFreq as the
        /// current frequency. If the text box does not parse as a float, 0 is used, so nothing
        /// matches. Redraw is disabled while nodes are removed and re-added.
        /// </summary>
        public void SortTreeView(TreeView treeView)
        {
            DisableRedraw(treeView);
            var curFreq = 0.0f;
            if (float.TryParse(textBoxFreq.Text, out var freq))
            {
                curFreq = freq;
            }

            foreach (TreeNode node in treeView.Nodes)
            {
                // Only the direct children of each root are sorted; SortChildNodes does not
                // recurse into deeper levels.
                SortChildNodes(node, curFreq);
            }
            EnableRedraw(treeView);
        }

        /// <summary>
        /// Expects node text in the form "label (value)". Split('(')[1] gives "value)", and
        /// Trim(')') removes the closing bracket, so "FT8 (14.074)" yields "14.074". A child with
        /// no '(' throws IndexOutOfRangeException. The catch below then logs a notice, and that
        /// parent's children are left in their current order.
        /// </summary>
        private void SortChildNodes(TreeNode nodeToSort, float curFreq)
        {
            try
            {
                if (nodeToSort.Nodes.Count == 0)
                {
                    return;
                }
                // The children are first copied into a list and only cleared and re-added after
                // the loop. Changing a collection while enumerating it invalidates the enumerator.
                List<TreeNode> sortedNodes = new List<TreeNode>();
                foreach (TreeNode node in nodeToSort.Nodes)
                {
                    if (float.TryParse(node.Text.Split('(')[1].Trim(')'), out float nodefreq))
                    {
                        // Exact float equality is used. "14.074" typed in textBoxFreq matches a
                        // node "(14.074)" because both strings parse to the same float.
                        // Non-matching nodes take treeView1's back colour, whichever tree was
                        // passed in.
                        if (nodefreq == curFreq)
                        {
                            node.BackColor = Color.LightYellow;
                        }
                        else
                        {
                            node.BackColor = treeView1.BackColor;
                        }
                    }
                    sortedNodes.Add(node);
                }

                // Sorting uses the extracted text, not the number, so the order is by characters:
                // "14.074" comes before "7.074" because '1' sorts before '7'.
                sortedNodes = sortedNodes
                    .OrderBy(node => node.Text.Split('(')[1].Trim(')'))
                    .ToList();

                nodeToSort.Nodes.Clear();
                foreach (TreeNode sortedNode in sortedNodes)
                {
                    nodeToSort.Nodes.Add(sortedNode);
                }
            }
            catch (Exception e)
            {
                Log($@"NOTICE: error ordering band plan {e.Message}");
            }
        }

        private void fillMissingNameAndLocationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Passes 0 hours; what a zero look-back selects is decided inside
            // LogMaintenance.RunOnceByHoursAsync.
            PerformMaintenanceAsync(0,true);
        }

        /// <summary>
        /// Runs one LogMaintenance pass over backHours, logs the affected row count and then raises
        /// Program.refreshGeneralLogFlag. The progress form shows only when showProgressForm is
        /// true.
        /// </summary>
        private async Task PerformMaintenanceAsync(double backHours, bool showProgressForm = true)
        {
            Log("Log maintenance started");
            LogMaintenance lm = new LogMaintenance(showProgressForm);
            await lm.RunOnceByHoursAsync(backHours);
            Log($"Log maintenance done - {lm.affectedRows} updates");
            Program.refreshGeneralLogFlag = true;
        }

        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {
            // Confirms the deletion, then hands dataGridView1's selected rows to
            // DeleteSelectedGeneralLogRowsAsync. That method's name shows it is asynchronous, but
            // it is not awaited here, so this handler returns straight away.
            DialogResult dialogResult = MessageBox.Show("Are you sure?\n\nSelected contacts will be deleted from your local log, Station Master Cloud, and Qrz if you have Qrz integration enabled.", "Delete", MessageBoxButtons.YesNo);
            if (dialogResult == DialogResult.No)
            {
                return;
            }
            else
            {
                DeleteSelectedGeneralLogRowsAsync(dataGridView1);
            }
        }

        /// <summary>
        /// Opens the edit dialog only when exactly one row is selected. Each field is loaded by ID
        /// from SQLDataLayer into FormEditQso, the dialog is shown modally, and GeneralLogUIBusy is
        /// cleared after it closes. TimeStamp goes through DateTime.Parse, so a stored value that
        /// does not parse throws before the dialog opens. The ! operators only silence nullable
        /// warnings; they do not turn a null into anything else.
        /// </summary>
        private void toolStripMenuItem6_Click(object sender, EventArgs e)
        {
            if (dataGridView1.SelectedRows.Count == 1)
            {
                GeneralLogUIBusy = true;
                string id = dataGridView1.SelectedRows[0].Cells["ID"].Value.ToString();
                var sql = new SQLDataLayer();
                var editForm = new StationMaster.FormEditQso()
                {
                    modes = new List<string> { "AM", "FM", "SSB", "CW", "FT8", "MFSK", "SSTV", "DYNAMIC", "DIGITALVOICE", "PSK" },
                    sub_mode_map = sub_mode_map,
                    qso_ID = id,
                    qso_TS = DateTime.Parse(sql.GetLogItemField(id, "TimeStamp")!),
                    qso_Call = sql.GetLogItemField(id, "Call")!,
                    qso_Freq = sql.GetLogItemField(id, "Freq")!,
                    qso_Mode = sql.GetLogItemField(id, "Mode")!,
                    qso_SubMode = sql.GetLogItemField(id, "SubMode")!,
                    qso_Name = sql.GetLogItemField(id, "Name")!,
                    qso_Comment = sql.GetLogItemField(id, "Comment")!,
                    qso_GridSquare = sql.GetLogItemField(id, "GridSquare")!,
                    qso_SNT = sql.GetLogItemField(id, "SNT")!,
                    qso_RCV = sql.GetLogItemField(id, "RCV")!,
                    qso_Power = sql.GetLogItemField(id, "Power")!,
                    qso_DXCC = sql.GetLogItemField(id, "dxcc")!
                };
                editForm.ShowDialog();
                GeneralLogUIBusy = false;
            }
            else
            {
                MessageBox.Show("You can only edit one row at at time.");
            }
        }

        private void fillMissingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // 24 * 10 = 240 hours, a ten-day look-back.
            PerformMaintenanceAsync(24 * 10);
        }

        private void stationsWorkedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenWorkedStationsMAP();
        }

        /// <summary>
        /// Reuses the worked-stations Globe and creates a new one only after the old one has been
        /// disposed. It is shown only when hidden, so clicking while the window is already visible
        /// changes nothing.
        /// </summary>
        private void OpenWorkedStationsMAP()
        {
            if (workedStationsMAP.IsDisposed)
            {
                workedStationsMAP = new Globe();
            }
            if(!workedStationsMAP.Visible)
            {
                workedStationsMAP.FormBorderStyle = FormBorderStyle.SizableToolWindow; ;
                workedStationsMAP.Show();
            }
        }

        /// <summary>
        /// Adds a line between two stations on the worked map. Nothing is drawn when the map is
        /// disposed, when either side is null, or when both have the same callsign. The third
        /// AddLine argument is false here and true in the searched-map version; what it controls is
        /// decided by Globe.AddLine.
        /// </summary>
        private void addPolyLineToWorkedMAP(IOpSearch callData_A, IOpSearch callData_B)
        {
            if (workedStationsMAP.IsDisposed || callData_A == null || callData_B == null)
            {
                return;
            }
            if (callData_A.call != callData_B.call)
            {
                workedStationsMAP.AddLine(callData_A, callData_B, false);
            }
        }

        private void stationSearchedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenSearchedStationMAP();
        }

        private void OpenSearchedStationMAP()
        {
            if (searchedStationsMAP.IsDisposed)
            {
                searchedStationsMAP = new Globe();
            }
            if (!searchedStationsMAP.Visible)
            {
                searchedStationsMAP.FormBorderStyle = FormBorderStyle.SizableToolWindow; ;
                searchedStationsMAP.Text = "Station Searched";
                searchedStationsMAP.Show();
            }
        }

        /// <summary>
        /// Follows the same rules as the worked-map version and also requires a lat and lon on
        /// callData_A. No line is drawn until the first station has a known position.
        /// </summary>
        private void addPolyLineToSearchedMAP(IOpSearch callData_A, IOpSearch callData_B)
        {
            if (searchedStationsMAP.IsDisposed || callData_A == null || callData_B == null)
            {
                return;
            }
            if (callData_A.call != callData_B.call)
            {
                if (callData_A.lat != null && callData_A.lon != null)
                {
                    searchedStationsMAP.AddLine(callData_A, callData_B, true);
                }
            }
        }

        private void displaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DisplaySelectedContactsOnStationsWorkedMAP();
        }

        /// <summary>
        /// For the rows selected in dataGridView2, this opens the worked map, runs maintenance on
        /// those contacts and looks up the user's own QRZ record once. It then draws a line from
        /// that record to each contact. With more than 5 rows, the map is hidden while the lines
        /// are added and shown again at the end.
        /// </summary>
        private async Task DisplaySelectedContactsOnStationsWorkedMAP()
        {
            if (dataGridView2.SelectedRows.Count >= 1)
            {
                OpenWorkedStationsMAP();
                // The selected-row collection is captured here and used for both the >5 checks and
                // the drawing loop after the awaits below.
                var localSelectedRows = dataGridView2.SelectedRows;
                if (localSelectedRows.Count > 5)
                {
                    workedStationsMAP.Visible = false;
                }

                // Maintenance runs on the same selected IDs before any line is drawn.
                await PerformMaintenanceOnSelectedContacts();

                // MYQRZData is cached between calls and searched only while null. The second null
                // check catches a lookup that returned nothing.
                if (MYQRZData == null)
                {
                    MYQRZData = await qrzAPI.Search(my_callsign);
                }
                if(MYQRZData == null)
                {
                    MessageBox.Show("You must have a valid QRZ.com subscription to use this feature.");
                    return;
                }
                foreach (DataGridViewRow row in localSelectedRows)
                {
                    // Each row is turned into a ContactLocation and drawn from the user's station,
                    // subject to addPolyLineToWorkedMAP's skip rules.
                    addPolyLineToWorkedMAP(MYQRZData, new StationMaster.Modals.ContactLocation(row));
                }
                if (localSelectedRows.Count > 5)
                {
                    workedStationsMAP.Visible = true;
                }
            }
            else
            {
                MessageBox.Show("You must select at least one row.");
            }
        }

        /// <summary>
        /// Collects the ID of each selected dataGridView2 row and runs a LogMaintenance pass for
        /// that list with the progress form shown. With no selection, an empty list is still passed
        /// to RunOnceByIDListAsync.
        /// </summary>
        private async Task PerformMaintenanceOnSelectedContacts()
        {
            List<string> contactsMissing = new List<string>();
            if (dataGridView2.SelectedRows.Count >= 1)
            {
                foreach (DataGridViewRow row in dataGridView2.SelectedRows)
                {
                    contactsMissing.Add(row.Cells["ID"].Value.ToString());
                }
            }
            Log("Log maintenance started");
            LogMaintenance lm = new LogMaintenance(true);
            await lm.RunOnceByIDListAsync(contactsMissing);
            Log($"Log maintenance done - {lm.affectedRows} updates");
        }

        private void addMissingNameAndLocationDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PerformMaintenanceOnSelectedContacts();
        }

        
        private void whoSpottedMeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Creates and shows the spotted-me window only when none exists or it has been
            // disposed. An open window is left as it is and is not brought to the front.
            if (wsmeForm == null || wsmeForm.IsDisposed)
            {
                wsmeForm = new WhoSpottedMe();
                wsmeForm.Show();
            }
        }

        /// <summary>
        /// Passes a spot message to the spotted-me window only while it is open; otherwise the
        /// message is dropped.
        /// </summary>
        private void AddSpottedMe(string message)
        {
            if (wsmeForm == null || wsmeForm.IsDisposed)
            {
                return;
            }
            wsmeForm.AddSpotMessage(message);
        }
        
        /// <summary>
        /// Launches the tool from the per-user LocalApplicationData\Programs folder when its exe
        /// exists. Otherwise, or if launchApp throws, the user is offered a download of the
        /// installer to a tick-named temp file, which is then started.
        /// </summary>
        private async void rMNoiseAINoiseRemovalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                string appFolderPath = Path.Combine(appDataPath, @"Programs\RM Noise\");
                string appFilePath = Path.Combine(appDataPath, @"Programs\RM Noise\rmnoise.exe");

                if (File.Exists(appFilePath))
                {
                    launchApp(appFilePath, appFolderPath);
                }
                else
                {
                    throw new FileNotFoundException("Application not found");
                }
            }
            catch (Exception ex)
            {
                // RM Noise is not installed
                if (MessageBox.Show("RM Noise not detected on your system. Would you like to install it now?\n\nDownload will take about 20 seconds to complete.", "RM Noise not detected", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    string appUrl = "https://ournetplace.com/rmnoise/rmnoise-setup-0-21-9-7.exe"; // URL to the RM Noise setup file
                    string downloadPath = Path.Combine(Path.GetTempPath(), DateTime.Now.Ticks.ToString() + "-rmnoise-setup.exe");

                    try
                    {
                        using (var httpClient = new HttpClient())
                        {
                            using (var response = await httpClient.GetAsync(appUrl))
                            {
                                // FileMode.CreateNew throws if the file already exists; the tick
                                // prefix in the name avoids a clash.
                                using (var fs = new FileStream(downloadPath, FileMode.CreateNew))
                                {
                                    await response.Content.CopyToAsync(fs);
                                }
                            }
                        }

                        // Start the installation process
                        Process.Start(downloadPath);
                    }
                    catch (Exception ex2)
                    {
                        MessageBox.Show(ex2.Message, "Error downloading or installing RM Noise");
                    }
                }
            }
        }

        private void yTToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileInOS("https://www.youtube.com/elsavan?sub_confirmation=1");
        }

        private void discordToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileInOS("https://discord.gg/ExampleInvite");
        }

        private void buttonTABEARTH_Click(object sender, EventArgs e)
        {
            SlectTabByTabText("Earth");
        }

        /// <summary>
        /// The bookmark buttons save the current Browser4.Source into slots m2 to m6. The buttons
        /// further down read the same slots back: button6 opens m2, button33_Click_1 opens m3,
        /// button34 m4, button36 m5 and button35 m6.
        /// </summary>
        private void button37_Click(object sender, EventArgs e)
        {
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.sdr_url_m2, Browser4.Source);
        }

        private void button38_Click(object sender, EventArgs e)
        {
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.sdr_url_m3, Browser4.Source);
        }

        private void button39_Click(object sender, EventArgs e)
        {
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.sdr_url_m4, Browser4.Source);
        }

        private void button40_Click(object sender, EventArgs e)
        {
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.sdr_url_m5, Browser4.Source);
        }

        private void button41_Click(object sender, EventArgs e)
        {
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.sdr_url_m6, Browser4.Source);
        }

        private void button6_Click_1(object sender, EventArgs e)
        {
            // A slot opens only when its stored value is non-empty. Because null is already ruled
            // out, the fallback URL in the call below is never used.
            if ((RegistrySettings.GetSetting(RegistrySettings.SettingName.sdr_url_m2) ?? "").ToString() != "")
            {
                OpenUrlInSDRBrowser((RegistrySettings.GetSetting(RegistrySettings.SettingName.sdr_url_m2) ?? "http://websdr.heppen.be/").ToString());
            }
        }

        private void button33_Click_1(object sender, EventArgs e)
        {
            if ((RegistrySettings.GetSetting(RegistrySettings.SettingName.sdr_url_m3) ?? "").ToString() != "")
            {
                OpenUrlInSDRBrowser((RegistrySettings.GetSetting(RegistrySettings.SettingName.sdr_url_m3) ?? "http://websdr.heppen.be/").ToString());
            }
        }

        private void button34_Click(object sender, EventArgs e)
        {
            if ((RegistrySettings.GetSetting(RegistrySettings.SettingName.sdr_url_m4) ?? "").ToString() != "")
            {
                OpenUrlInSDRBrowser((RegistrySettings.GetSetting(RegistrySettings.SettingName.sdr_url_m4) ?? "http://websdr.heppen.be/").ToString());
            }
        }

        private void button36_Click(object sender, EventArgs e)
        {
            if ((RegistrySettings.GetSetting(RegistrySettings.SettingName.sdr_url_m5) ?? "").ToString() != "")
            {
                OpenUrlInSDRBrowser((RegistrySettings.GetSetting(RegistrySettings.SettingName.sdr_url_m5) ?? "http://websdr.heppen.be/").ToString());
            }
        }

        private void button35_Click(object sender, EventArgs e)
        {
            if ((RegistrySettings.GetSetting(RegistrySettings.SettingName.sdr_url_m6) ?? "").ToString() != "")
            {
                OpenUrlInSDRBrowser((RegistrySettings.GetSetting(RegistrySettings.SettingName.sdr_url_m6) ?? "http://websdr.heppen.be/").ToString());
            }
        }

        private void splitContainerMAPS_Panel1_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Clicking the callsign box turns AutoMAP off and says so, but only if it was on;
        /// otherwise the click does nothing here.
        /// </summary>
        private void textBoxCalLSign_Click(object sender, EventArgs e)
        {
            if (!checkBoxAutoMapLastContact.Checked)
            {
                return;
            }
            checkBoxAutoMapLastContact.Checked = false;
            MessageBox.Show("AutoMAP disabled as you clicked into the Callsign entry box");
        }

        private void label31_Click_1(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Reacts only when the trimmed locator is 4 or 6 characters long. It upper-cases the
        /// locator into QRZData_B, converts it to latitude and longitude, stores them as strings,
        /// and draws a searched-map line from the user's station. Typing "AB12CD" draws a line at
        /// "AB12" and again at "AB12CD"; lengths 5 and 7 and above are ignored.
        /// </summary>
        private void textBoxLOCATOR_TextChanged(object sender, EventArgs e)
        {
            if (textBoxLOCATOR.Text.Trim().Length == 4 || textBoxLOCATOR.Text.Trim().Length == 6)
            {       
                QRZData_B.grid = textBoxLOCATOR.Text.Trim().ToUpper();
                var LatLon = Classes.MaidenheadLocator.LocatorToLatLng(QRZData_B.grid);
                QRZData_B.lat = LatLon.Lat.ToString();
                QRZData_B.lon = LatLon.Long.ToString(); 
                addPolyLineToSearchedMAP(MYQRZData, QRZData_B);
            }
        }

        private void textBoxLOCATOR_Click(object sender, EventArgs e)
        {
            // Clears the "locator" placeholder text on click so the user starts typing in an empty
            // box.
            if (textBoxLOCATOR.Text == "locator")
            {
                textBoxLOCATOR.Text = "";
            }
        }

        private void testToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Runs on every resize: below 1365 pixels of form width, the first panel of both split
        /// containers collapses; at 1365 or wider, both are shown again.
        /// </summary>
        private void Form1_Resize(object sender, EventArgs e)
        {
            if (this.Width < 1365)
            {
                splitContainer1.Panel1Collapsed = true;
                splitContainer2.Panel1Collapsed = true;
            }
            else
            {
                splitContainer1.Panel1Collapsed = false;
                splitContainer2.Panel1Collapsed = false;
            }
        }

        private void forceStopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StopOmniRig();
        }

        private void labelClockUTC_Click(object sender, EventArgs e)
        {
            OpenClockForm();    
        }

        /// <summary>
        /// Keeps a single topmost clock window. Clicking again brings the existing one to the
        /// front; a new one is created only if none exists or the old one was disposed.
        /// </summary>
        private void OpenClockForm()
        {
            if (clockForm == null || clockForm.IsDisposed==true)
            {
                clockForm = new ClockForm();
                clockForm.TopMost = true;
                clockForm.Show();
            }
            else
            {
                clockForm.BringToFront();
            }
        }

        private void labelClock_Click(object sender, EventArgs e)
        {
            OpenClockForm();
        }

        private void digitalClockToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenClockForm();
        }

        private async void pullFromCloudlast30DaysToolStripMenuItem_Click(object sender, EventArgs e)
        {
            await ImportLogFromCloudLastNDaysAsync(30);
        }

        private async void pullFromCloudlast90DaysToolStripMenuItem_Click(object sender, EventArgs e)
        {
            await ImportLogFromCloudLastNDaysAsync(90);
        }

        private void reviewsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileInOS("https://uk.trustpilot.com/review/station-master.example");
        }

        private void groupBox4_Enter(object sender, EventArgs e)
        {

        }

        private void checkBoxLockTime_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void testToolStripMenuItem_Click_2(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// Launches the editor from a fixed Program Files (x86) path when it exists. Otherwise the
        /// exception message is shown first, followed by an offer to download the setup zip,
        /// extract it and run Setup.exe from the root of the extracted folder.
        /// </summary>
        private async void adifMasterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string appFolderPath = @"C:\Program Files (x86)\DXShell\ADIFMaster\";
                string appName = "ADIFMaster.exe";

                string appFilePath = Path.Combine(appFolderPath, appName);

                if (File.Exists(appFilePath))
                {
                    launchApp(appFilePath, appFolderPath);
                }
                else
                {
                    throw new FileNotFoundException("Application not found at " + appFilePath);
                }
            }
            catch (Exception ex)
            {
                // ADIF Master is not installed
                MessageBox.Show(ex.Message, "Error launching ADIFMaster");
                if (MessageBox.Show("ADIFMaster not detected on your system. Would you like to install it now?\n\nDownload will take about 5 seconds to complete.", "ADIFMaster not detected", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    string appUrl = "https://www.dxshell.com/downloads/ADIFMasterSetup.zip"; // URL to the ADIF Master setup file
                    string downloadPath = Path.Combine(Path.GetTempPath(), DateTime.Now.Ticks.ToString() + "-ADIFMasterSetup.zip");

                    try
                    {
                        using (var httpClient = new HttpClient())
                        {
                            using (var response = await httpClient.GetAsync(appUrl))
                            {
                                using (var fs = new FileStream(downloadPath, FileMode.CreateNew))
                                {
                                    await response.Content.CopyToAsync(fs);
                                }
                            }
                        }
                        
                        // A fresh Ticks read names the extraction folder, so its number differs
                        // from the one in the zip file name.
                        string extractPath = Path.Combine(Path.GetTempPath(), DateTime.Now.Ticks.ToString() + "-ADIFMasterSetup");

                        // Extract the zip file
                        ZipFile.ExtractToDirectory(downloadPath, extractPath);

                        // Assuming Setup.exe is in the root of the zip file
                        string setupPath = Path.Combine(extractPath, "Setup.exe");

                        // Start the installation process
                        Process.Start(setupPath);
                    }
                    catch (Exception ex2)
                    {
                        MessageBox.Show(ex2.Message, "Error downloading or installing ADIFMaster");
                    }
                }
            }
        }

        /// <summary>
        /// Turns on file debug logging for this session only; Program.debugLogToFile is not saved.
        /// It then opens the debug folder so the log file can be found.
        /// </summary>
        private void enableDebugLoggingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.debugLogToFile = true;
            SMDebug.OpenFolder();
            Log($" ** Debug logging enabled ** for this session, it will be disabled when you restart Station Master");
        }
    }
}
