/*
 * Handles the general contact log grid and the tools around it. Log rows are coloured by band and
 * edited one at a time in a dialog. They are uploaded to the cloud row by row, or imported from
 * ADIF text on a worker thread that sets Program.refreshGeneralLogFlag, which timer3_Tick then
 * turns into a grid reload on the UI thread. A PTT timer polls the rig and mutes or unmutes SDR
 * audio around transmissions, sharing pttDown, haveMuted and webSdrManuallyMuted with the rest of
 * the form, and pttDown also pauses the SSTV image poller. Other handlers keep SSTV image
 * selection in each control's Tag and Padding, launch external programs, drive the SDR browser and
 * owner-draw the tab headers.
 */
using Microsoft.Web.WebView2.Core;
using StationMaster;
using StationMaster.Classes;
using System.Diagnostics;
using System.Text;
using Classes;
using static BriveDex.RegistrySettings;
using WF = System.Windows.Forms;



namespace BriveDex
{
    public partial class Form1 : WF.Form
    {
        /// <summary>
        /// Runs for each cell as the grid paints. Only a non-null cell in the column named "Band"
        /// is recoloured, so every other column keeps its own style. The column name is looked up
        /// on dataGridView2 by e.ColumnIndex.
        /// </summary>
        private void dataGridViewGeneralLoggins_CellFormatting(object sender, WF.DataGridViewCellFormattingEventArgs e)
        {
            if (dataGridView2.Columns[e.ColumnIndex].Name == "Band"
            && e.Value != null)
            {
                try
                {
                    // The band text such as "20m" is read as its number. Text that is not a band
                    // in metres throws, the empty catch swallows it, and the cell keeps its default colour.
                    double band = double.Parse(e.Value.ToString().TrimEnd('m', 'M'));
                    // Exact comparison of doubles works here because whole-number text parses
                    // exactly. For example "20m" becomes "20", then 20.0, and the cell turns pink.
                    // "15m" parses to 15, matches no branch, and keeps the default colour.
                    if (band == 20)
                    {
                        e.CellStyle.BackColor = Color.Pink;
                    }
                    else if (band == 40)
                    {
                        e.CellStyle.BackColor = Color.LightBlue;
                    }
                    else if (band == 80)
                    {
                        e.CellStyle.BackColor = Color.LightCyan;
                    }
                    else if (band == 17)
                    {
                        e.CellStyle.BackColor = Color.LightYellow;
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Editing needs exactly one selected row; zero or several rows fall through to the
        /// message. The row's ID is the only value taken from the grid, and every field shown in
        /// the dialog is then read back from the database by that ID, so the dialog shows the
        /// stored values rather than the grid text.
        /// </summary>
        private void editToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dataGridView2.SelectedRows.Count == 1)
            {
                // The busy flag is raised before the modal dialog and lowered only after it
                // closes. The reload runs after that, so the grid picks up whatever the dialog
                // saved.
                GeneralLogUIBusy = true;

                string ID = dataGridView2.SelectedRows[0].Cells["ID"].Value.ToString();

                var sql = new SQLDataLayer();

                // the IDE removed this if not separately set here.
                List<string> modes = new List<string>() { "AM", "FM", "SSB", "CW", "FT8", "MFSK", "SSTV", "DYNAMIC", "DIGITALVOICE", "PSK" };

                // The edit form is filled entirely through property assignment before ShowDialog,
                // so every value must be set before the dialog opens.
                FormEditQso editForm = new FormEditQso();
                editForm.modes = modes;
                editForm.sub_mode_map = this.sub_mode_map;
                editForm.qso_ID = ID;
                // The stored TimeStamp text goes through DateTime.Parse with the current culture;
                // text it cannot read throws out of this handler before the dialog is shown.
                editForm.qso_TS = DateTime.Parse(sql.GetLogItemField(ID, "TimeStamp"));
                editForm.qso_Call = sql.GetLogItemField(ID, "Call");
                editForm.qso_Freq = sql.GetLogItemField(ID, "Freq");
                editForm.qso_Mode = sql.GetLogItemField(ID, "Mode");
                editForm.qso_SubMode = sql.GetLogItemField(ID, "SubMode");
                editForm.qso_Name = sql.GetLogItemField(ID, "Name");
                editForm.qso_Comment = sql.GetLogItemField(ID, "Comment");
                editForm.qso_GridSquare = sql.GetLogItemField(ID, "GridSquare");
                editForm.qso_SNT = sql.GetLogItemField(ID, "SNT");
                editForm.qso_RCV = sql.GetLogItemField(ID, "RCV");
                editForm.qso_Power = sql.GetLogItemField(ID, "Power");
                editForm.qso_DXCC = sql.GetLogItemField(ID, "dxcc");

                // ShowDialog blocks until the edit form closes, which is why the flag reset and
                // the reload below run only afterwards.
                editForm.ShowDialog();
                GeneralLogUIBusy = false;
                ReloadLogsLists();
            }
            else
            {
                MessageBox.Show("You can only edit one row at at time.");
            }
        }

        private void startLogListnerreceivesLogsFromWSJTXToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Uploads the selected log rows one after another. Three checks run first: a confirmation,
        /// an internet check, and a check that a cloud API key is stored. Every early exit lowers
        /// GeneralLogUIBusy again, because the flag is raised before the first prompt.
        /// </summary>
        private async void sendToCloudToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GeneralLogUIBusy = true;
            if (MessageBox.Show("Are you sure?", "Upload to Cloud", MessageBoxButtons.YesNo) == DialogResult.No)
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

            // A missing setting comes back null, and ?? "" turns it into empty text, so a missing
            // key and an empty key both count as not connected.
            if (string.IsNullOrEmpty((GetSetting(SettingName.cloud_api_key) ?? "").ToString()))
            {
                MessageBox.Show("Please `connect to cloud` first", Application.ProductName);
                GeneralLogUIBusy = false;
                return;
            }

            if (dataGridView2.SelectedRows.Count >= 1)
            {
                // Rows are handled in SelectedRows order. Each await returns control to the UI
                // thread between uploads, so the form stays responsive while the loop runs.
                foreach (DataGridViewRow row in dataGridView2.SelectedRows)
                {
                    Log($"Uploading log entry {row.Cells["ID"].Value} to Cloud");

                    string ID = row.Cells["ID"].Value.ToString();

                    var sql = new SQLDataLayer();
                    // The contact is loaded fresh from the database by ID. Its rig_name is then
                    // replaced with Program.rig_name before conversion, so the uploaded record
                    // names the current rig.
                    Contact qso = sql.GetLogItem(ID);
                    qso.rig_name = Program.rig_name;

                    int qso_Cloud_id;
                    // The contact is turned into a dictionary by ConvertLogToDict and sent. The
                    // reply comes back as raw text.
                    string cloudReply = await SMCloudAPI.AddAdifToSMCloudAsync(SQLDataLayer.ConvertLogToDict(qso));

                    // The cloud id is stored only when the reply parses as a positive integer. For
                    // example a reply of "1234" is saved with SetCloudId, while "0", "-1" or error
                    // text leave the local row without a cloud id. The loop still logs "Upload
                    // complete" in every case.
                    if (int.TryParse(cloudReply, out qso_Cloud_id) && qso_Cloud_id > 0)
                    {
                        sql.SetCloudId(ID, qso_Cloud_id.ToString());
                    }


                    Log($"Upload complete for {row.Cells["ID"].Value}");

                    // in addition to the 100ms that result from calling the api, we add a wait time that will
                    // allow the events triggered by the insert to the Cloud SQL Database to complete (thereby
                    // upgrading the Bearings Meta data for the user.
                    await Task.Delay(100);
                }
                // The summary message appears once, after the last row, not once per row.
                MessageBox.Show("Upload Complete", Application.ProductName);
            }
            else
            {
                MessageBox.Show("No Items selected", Application.ProductName);
            }

            GeneralLogUIBusy = false;
            // The reload runs after the flag is cleared, so the cloud ids saved by SetCloudId show
            // in the grid.
            ReloadLogsLists();
        }

        /// <summary>
        /// The using block disposes the dialog only after ImportFile returns. ImportFile reads the
        /// file contents synchronously, so the file name is still valid when it is read.
        /// </summary>
        private void importADIFFIleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (WF.OpenFileDialog openFileDialog = new WF.OpenFileDialog())
            {
                openFileDialog.InitialDirectory = "c:\\";
                openFileDialog.Filter = "Amateur log Files (*.adi)|*.*";
                openFileDialog.FilterIndex = 2;
                openFileDialog.RestoreDirectory = true;
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    ImportFile(openFileDialog);
                }
            }
        }

        /// <summary>
        /// The whole file is read as UTF-8 on the UI thread, and only the resulting text is handed
        /// to the thread pool. The task is not awaited, so the menu handler returns at once and the
        /// import goes on in the background.
        /// </summary>
        private void ImportFile(WF.OpenFileDialog openFileDialog)
        {
            string fileContent = File.ReadAllText(openFileDialog.FileName, Encoding.UTF8);
            //Do this in a seperate thread so as not to slow the UI
            Task.Run(() => importAdifLog(fileContent));
        }

        /// <summary>
        /// Normalises the ADIF text, parses it with StationMasterAdiFile, and offers each record to
        /// SQLDataLayer.addRecordIfNew. Records that are rejected get an ERROR field and are
        /// collected for an error file. This runs off the UI thread and asks for a grid reload only
        /// by setting Program.refreshGeneralLogFlag.
        /// </summary>
        private void importAdifLog(string fileContent)
        {
            // Carriage returns are stripped first, then a newline is added after each "<EOR>", so
            // each record ends its line. For example "...<EOR><CALL:4>W1AW" becomes
            // "...<EOR>\n<call:4>W1AW". Only the upper-case "<EOR>" gets the newline.
            fileContent = fileContent.Replace("\r", "");
            fileContent = fileContent.Replace("<EOR>", "<EOR>" + Environment.NewLine);
            // Replace is case sensitive and matches prefixes, so each line lower-cases the start
            // of any tag written in upper case that begins with that text. Mixed-case tags such as
            // "<Call" are left as they are.
            fileContent = fileContent.Replace("<CALL", "<call");
            fileContent = fileContent.Replace("<OPERATOR", "<operator");
            fileContent = fileContent.Replace("<STATION_CALLSIGN", "<station_callsign");
            fileContent = fileContent.Replace("<GRIDSQUARE", "<gridsquare");
            fileContent = fileContent.Replace("<LAT", "<lat");
            fileContent = fileContent.Replace("<LON", "<lon");
            fileContent = fileContent.Replace("<BAND", "<band");
            fileContent = fileContent.Replace("<NAME", "<name");
            fileContent = fileContent.Replace("<COMMENT", "<comment");
            // The longer contest tags must come before "<CONTEST". If the short one ran first,
            // "<CONTEST_NAME" would become "<contest_NAME" and no later line would match it.
            fileContent = fileContent.Replace("<CONTEST_NAME", "<contest_name");
            fileContent = fileContent.Replace("<CONTESTID", "<contestid");
            fileContent = fileContent.Replace("<CONTEST_ID", "<contest_id");
            fileContent = fileContent.Replace("<CONTEST", "<contest");
            fileContent = fileContent.Replace("<MODE", "<mode");
            fileContent = fileContent.Replace("<SUBMODE", "<submode");
            fileContent = fileContent.Replace("<FREQ", "<freq");
            fileContent = fileContent.Replace("<TIME_ON", "<time_on");
            fileContent = fileContent.Replace("<TIME_OFF", "<time_off");
            fileContent = fileContent.Replace("<QSO_DATE", "<qso_date");
            fileContent = fileContent.Replace("<DATE", "<date");
            fileContent = fileContent.Replace("<RST_SENT", "<rst_sent");
            fileContent = fileContent.Replace("<RST_RCVD", "<rst_rcvd");
            fileContent = fileContent.Replace("<TX_POWER", "<tx_power");
            fileContent = fileContent.Replace("<TX_POWER", "<tx_power");
            fileContent = fileContent.Replace("<TX_PWR", "<tx_pwr");
            // The colon keeps "<STX:" from matching "<STX_STRING", which is lowered by its own
            // line; the same holds for the SRX pair.
            fileContent = fileContent.Replace("<STX:", "<stx:");
            fileContent = fileContent.Replace("<STX_STRING", "<stx_string");
            fileContent = fileContent.Replace("<SRX:", "<srx:");
            fileContent = fileContent.Replace("<SRX_STRING", "<srx_string");
            fileContent = fileContent.Replace("<DXCC", "<dxcc");
            fileContent = fileContent.Replace("<COUNTRY", "<COUNTRY");
            fileContent = fileContent.Replace("<POWER", "<power");

            // Holds the text of each rejected record, with its ERROR field added. Records that are
            // added successfully are not kept.
            List<string> failedRecords = new List<string>();

            // The library we're using has issues loading
            // certain files, so we are now using our own library
            // which is able to import more files but with slightly less
            // automatic parsing of each field. adding a header with
            // permitted fields for certain upload targets may be something
            // to consider in the future.
            if (StationMasterAdiFile.TryParse(fileContent, out var adif))
            {
                // rownum counts every record, skipped ones included, so each "n of total" log line
                // and the final count cover failures as well.
                int rownum = 0;

                foreach (StationMasterAdiContactRecord adiFrame in adif.records2)
                {
                    rownum++;

                    // A record with a null or empty Call never reaches the database. It is tagged
                    // "No Call" and saved for the error file, and the import continues.
                    if (string.IsNullOrEmpty(adiFrame.Call)) 
                    {
                        adiFrame.Fields_extended.Add("ERROR", "No Call");
                        failedRecords.Add(adiFrame.ToString());
                        Log($"{rownum} of {adif.records2.Count} SKIPPED, no call ");
                    }
                    else
                    {
                        try
                        {
                            // The returned text is checked for "DUPE" and "FAILED". Such a record is
                            // logged and added to the error file, but it does not stop the import.
                            var result = new SQLDataLayer().addRecordIfNew(adiFrame, false);
                            // For a duplicate the ERROR value is just "DUPE"; for any other
                            // failure it is the whole reply text. A flagged record gets two log
                            // lines, this one and the general one below.
                            if (result.Contains("DUPE") || result.StartsWith("FAILED"))
                            {
                                Log($"{rownum} of {adif.records2.Count} " + result);
                                adiFrame.Fields_extended.Add("ERROR", result.Contains("DUPE") ? "DUPE" : result);
                                failedRecords.Add(adiFrame.ToString());
                            }
                            Log($"{rownum} of {adif.records2.Count} " + result);
                        }
                        catch (Exception ex2)
                        {
                            // A record whose insert throws is tagged with the exception message,
                            // and the loop moves on to the next record.
                            adiFrame.Fields_extended.Add("ERROR", ex2.Message);
                            failedRecords.Add(adiFrame.ToString());
                            Log($"{rownum} of {adif.records2.Count} FAILED " + ex2.ToString());
                        }
                    }
                }

                Log($"{rownum} records processed.");
            }
            else
            {
                // When parsing fails nothing is imported, the refresh flag is left unset, and no
                // error file is written.
                MessageBox.Show("FAIED\n\nUnable to parse the file.");
                return;
            }

            // The flag is set from the worker thread. timer3_Tick reads it on the UI thread and
            // reloads the grid, and this happens even when some records failed.
            Program.refreshGeneralLogFlag = true;

            if (failedRecords.Count == 0)
            {
                MessageBox.Show("Import Complete without issue.", Application.ProductName);
            }
            else
            {
                // Both inserts go to index 0, so the file starts with "Error File" and then
                // "<EOH>", which gives the failed records a header line before them, one record
                // per line.
                failedRecords.Insert(0, "<EOH>");
                failedRecords.Insert(0, "Error File");
                // The temporary name gets a .txt extension so the file opens as text in Notepad.
                string path = Path.GetTempFileName().Replace(".tmp", ".txt");
                File.WriteAllLines(path, failedRecords);
                Process.Start("notepad.exe", path);
                MessageBox.Show("Import Complete, but with some issues, the failed records have been saved to a text file and opened in notepad.\n\nLook for the `ERROR` field in each ADIF record to see the problem.", Application.ProductName);
            }
        }

        //
        // On each timer loop, check the status of the PTT (rig and CAT driver dependant, see tips)
        // Then check the status of the SDR Legato and mute or unmute based on the audio source setting
        // set in the settings form.
        // 
        /* 
        
        Scenarios :

        webSdrManuallyMuted = False
        haveMuted = False

            PTT starts
                auto mute sdr
                source is device
                set haveMuted to true

            PTT ends
                unmute sdr
                source is device
                set haveMuted to false


       webSdrManuallyMuted = False
       haveMuted = False

            User mutes sdr player
                set webSdrManuallyMuted = True

            PTT starts
                sdr player is muted, do not auto mute 
            
            PTT ends
                sdr player is muted, do not auto unmute
                webSdrManuallyMuted, reset flag to false
        */

        private async void timerPTTDownMonitor_Tick(object sender, EventArgs e)
        {
            // Auto-mute applies only in these voice modes. Digital modes such as FT8 are not
            // listed, so transmitting in them never mutes. currentRigMode is matched case
            // sensitively.
            List<string> modes = new List<string>() { "AM", "FM", "SSB", "LSB", "USB" };
            bool modeTestMatch = modes.Contains(currentRigMode);
            
            // The whole monitor is idle unless the rig_control_enabled setting reads as true. A
            // missing setting defaults to "False", and bool.Parse accepts only true or false text,
            // in any letter case.
            if (bool.Parse((GetSetting(SettingName.rig_control_enabled) ?? "False").ToString()))
            {
                try
                {
                    // When the rig stops answering, rig control is stopped and the rest of this
                    // tick is skipped.
                    if (!SMRig.RigAlive())
                    {           
                        StopRigControl();
                        return;
                    }
                
                    // PTT is polled on every tick. pttDown is shared with PollSSTVImages, which
                    // skips its refresh while transmitting.
                    if (SMRig.GetPTTDown())
                    {
                        pttDown = true;

                        // The title suffix marks a transmission that has already been announced.
                        // It is added once per transmission, so the frequency report runs on the
                        // first PTT-down tick only, not on every tick.
                        if (!Text.Contains(" - TRANSMITTING ..."))
                        {
                            Text += " - TRANSMITTING ...";
                                // textBoxFreq is read as kHz. Text that is not a number simply
                                // skips the report.
                                if (Double.TryParse(textBoxFreq.Text, out double khz))
                                {
                                     ReportRigSettingsToCloud(khz);
                                }
                        }

                        // Muting happens only when all three hold: the user has not muted by hand,
                        // this monitor has not already muted, and the mode is a voice mode.
                        // haveMuted is set before the mute target is chosen, so later ticks of the
                        // same transmission do nothing.
                        if (!webSdrManuallyMuted && !haveMuted && modeTestMatch)
                        {
                            try
                            {
                                if (bool.Parse((GetSetting(SettingName.sdr_auto_mute) ?? "False").ToString()))
                                {
                                    haveMuted = true;
                                    // When the browser setting is true, the script setmute(true)
                                    // runs in the Browser4 page without being awaited. Otherwise
                                    // ComputerAudio mutes the computer's sound.
                                    if (bool.Parse((GetSetting(SettingName.sdr_auto_mute_browser) ?? "False").ToString()))
                                    {
                                        Browser4.ExecuteScriptAsync("setmute(true);");
                                    }
                                    else
                                    {
                                        ComputerAudio.MuteSounds(true);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }
                    else
                    {
                        // PTT is up, so any mute this monitor applied is undone here.
                        pttDown = false;

                        // The unmute is paired with the mute above, whatever the mode is by now.
                        if (!webSdrManuallyMuted && haveMuted)
                        {
                            try
                            {
                                // haveMuted is cleared only while sdr_auto_mute is still on; the
                                // frequency report below runs either way.
                                if (bool.Parse((GetSetting(SettingName.sdr_auto_mute) ?? "False").ToString()))
                                {
                                    haveMuted = false;
                                    if (bool.Parse((GetSetting(SettingName.sdr_auto_mute_browser) ?? "False").ToString()))
                                    {
                                        Browser4.ExecuteScriptAsync("setmute(false);");
                                    }
                                    else
                                    {
                                        ComputerAudio.MuteSounds(false);
                                    }
                                }

                                    // This second report sits inside the haveMuted branch, so it
                                    // runs once per auto-muted transmission. Transmissions that
                                    // were not muted report only when they start.
                                    if (Double.TryParse(textBoxFreq.Text, out double khz))
                                    {
                                         ReportRigSettingsToCloud(khz);
                                    }
                            }
                            catch (Exception ex)
                            {
                            }
                        }

                        // Removing the suffix on every receive tick does nothing when it is
                        // absent, and it re-arms the start-of-transmission check above.
                        Text = Text.Replace(" - TRANSMITTING ...","");
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Each tick just rescans the SSTV history folder.
        /// </summary>
        private async void timerSSTV_Tick(object sender, EventArgs e)
        {
            PollSSTVImages();
        }

        /// <summary>
        /// Rebuilds the SSTV panel from the .bmp files in a fixed history folder, newest first. The
        /// rebuild is skipped while transmitting or while any control carries a Tag, which marks it
        /// as selected, so a rebuild never drops a selection the user has made.
        /// </summary>
        private void PollSSTVImages()
        {
            if (pttDown)
            {
                return;
            }

            foreach (Control v in flowLayoutPanel1.Controls) 
            {
                if (v.Tag != null)
                {
                    // Dont refresh if there's a selected file
                    return;
                }
            }

            string historyDirectory = @"C:\Ham\MMSSTV\History\";

            try
            {
                if (Directory.Exists(historyDirectory))
                {

                    //Get all images in this MMSSTV directory
                    var directory = new DirectoryInfo(historyDirectory);
                    var fileList = directory.EnumerateFiles("*.bmp").OrderByDescending(f => f.CreationTime);

                    // An empty folder shows a hint. If the stored count is already 0, the check
                    // below returns and the hint stays. Otherwise the panel is cleared again and
                    // refilled with only the help label.
                    if (fileList.Count() == 0)
                    {
                        flowLayoutPanel1.Controls.Clear();
                        Label label = new Label();
                        label.Padding = new Padding(10);
                        label.Text = "Run MMSSTV to start receiving SSTV images, once received, they will apear here.";
                        label.Size = new Size(320,256);
                        flowLayoutPanel1.Controls.Add(label);
                    }

                    // The panel is rebuilt only when the file count changes. For example going
                    // from 5 to 6 files rebuilds it, but deleting one file and adding another
                    // keeps the count at 5 and skips the rebuild.
                    if (sstvImageCount == fileList.Count())
                    {
                        return;
                    }
                    sstvImageCount = fileList.Count();

                    // The tab caption shows the count, for example "SSTV (6)".
                    tabPageSSTV.Text = $"SSTV ({sstvImageCount})";

                    flowLayoutPanel1.Controls.Clear();
                    
                    Label label2 = new Label();
                    label2.Padding = new Padding(10);
                    label2.Text = "Select one or more images to hilight them green, then click LOG. If an image does not show, right click the received image in the History tab of MMSSTV and `Save to file` as a .BMP (not jpeg) in the MMSSTV history folder.";
                    label2.Size = new Size(320, 256);
                    flowLayoutPanel1.Controls.Add(label2);

                    int count = 0;
                    foreach (FileInfo fi in fileList)
                    {
                        count++;
                        var pictureBox = new PictureBox();
                        // ImageLocation loads the picture from its path. The path is kept on the
                        // control so the post and delete handlers can find the file later.
                        pictureBox.ImageLocation = fi.FullName;
                        pictureBox.Size = new Size(320, 256);
                        pictureBox.Click += P_Click;
                        flowLayoutPanel1.Controls.Add(pictureBox);
                    }
                }
                else if (flowLayoutPanel1.Controls.Count == 0)
                {
                    Label label = new Label();
                    label.Padding = new Padding(10);
                    label.Text = "Please install MMSSTV or Y0NIQ to start logging SSTV Contacts and Images";
                    label.Size = new Size(320, 256);
                    flowLayoutPanel1.Controls.Add(label);
                }
            }

            catch (Exception ex)
            {
                Log("SSTV File Scan Error " + ex.Message);
            }
        }

        /// <summary>
        /// Toggles selection on a picture. Tag is what PollSSTVImages checks, and Padding is what
        /// the post and delete handlers check, so both are changed together. The 10-pixel padding
        /// shows the green back colour as a frame around the image.
        /// </summary>
        private void P_Click(object sender, EventArgs e)
        {
            Control pb = sender as Control;

            if (pb.Tag == null)
            {
                pb.Tag = true;
                pb.BackColor = System.Drawing.Color.Green;
                pb.Padding = new Padding(10);
            }
            else
            {
                pb.Tag = null;
                pb.BackColor = System.Drawing.Color.Transparent;
                pb.Padding = new Padding(0);
            }
        }

        private void sentToCloudSSTVFeedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Are you sure?\n\nSSTV Images will be posted with along with your details.\n\nPlease do not post X Rated Images, doing so will result in all SSTV features being disabled in your account.", "Post Images to Station Master Cloud", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {

                try
                {
                    // loop throgh all selected PictureBox controls and build a file name
                    // list to post, then clear their Tags and resset the padding (remove green highlight).
                    List<string> files = new List<string>();

                    // Selection is read from Padding here. Each selected control's Tag and Padding
                    // are cleared as its path is collected, which lets the poller refresh again
                    // afterwards.
                    foreach (Control v in flowLayoutPanel1.Controls)
                    {
                        // process files with green padding (selected)
                        PictureBox v1 = v as PictureBox;
                        if (v1 != null && v.Padding != new Padding(0))
                        {
                            files.Add(v1.ImageLocation);
                            v.Tag = null;
                            v.Padding = new Padding(0);
                        }
                    }

                    SMCloudAPI api = new SMCloudAPI();
                    // The list is posted as built, even when nothing was selected, and the second
                    // argument is passed as null.
                    api.PostSSTVImages(files, null);
                    return;
                }

                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }


            }

        private void groupBox1_Enter(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Launches the program from its fixed default install path. A failure shows its message
        /// under "Application Not Found".
        /// </summary>
        private void mMSSTVToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    launchApp(@"C:\Ham\MMSSTV\MMSSTV.EXE", @"C:\Ham\MMSSTV\");
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Application Not Found");
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Application Not Found");
            }
        }

        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            try
            {
                // Launches the program from its fixed default install folder; a failure shows its
                // message under "Application Not Found".
                launchApp(@"C:\WSJT\wsjtx\bin\wsjtx.exe", @"C:\WSJT\wsjtx\bin\");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Application Not Found");
            }
            }

        private void helpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show("The shortcuts above are provided for convenience only, they will only work if you already have those programs installed in the default location.");
        }

        private void launchAppToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Deletes the file behind each selected picture and clears its selection. The boxes stay
        /// in the panel until the poller sees the lower file count and rebuilds. For example,
        /// deleting 2 of 6 files leaves 4, so the next tick rebuilds the panel.
        /// </summary>
        private void deleteSelectedImagesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (Control v in flowLayoutPanel1.Controls)
            {
                // process files with green padding (selected)
                PictureBox v1 = v as PictureBox;
                if (v1 != null && v.Padding != new Padding(0))
                {
                    File.Delete(v1.ImageLocation);
                    v.Tag = null;
                    v.Padding = new Padding(0);
                }
            }
        }

        private void helpToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            OpenUrl("https://docs.example/post/74");
        }

        /// <summary>
        /// Shows the current PTT state once, "TX" or "RX". When SMRig is null, an install message
        /// is shown instead.
        /// </summary>
        private void testToolStripMenuItem_Click(object sender, EventArgs e)
        {   
            if (SMRig != null)
            {
                MessageBox.Show(SMRig.GetPTTDown() ? "TX" : "RX");
            }
            else
            {
                MessageBox.Show("OmniRig 2 not installed or not installed in the default location.", "OmniRig Version 2 Error");
            }
        }

        private void restartToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Polls the flag that the import worker sets, so the reload always runs on the UI thread.
        /// The flag is cleared on every tick, whether or not it was set.
        /// </summary>
        private void timer3_Tick(object sender, EventArgs e)
        {
            if (Program.refreshGeneralLogFlag == true)
            {
                ReloadLogsLists();
            }

            Program.refreshGeneralLogFlag = false;

        }

        private void textBoxRcvReport_TextChanged(object sender, EventArgs e)
        {

        }

        private void linkLabel1_LinkClicked_1(object sender, WF.LinkLabelLinkClickedEventArgs e)
        {
            // The handler is attached before navigating, so the cleanup script runs once the page
            // has loaded.
            Browser4.NavigationCompleted += Browser4_NavigationCompleted1;
            OpenUrlInSDRBrowser("http://websdr.ewi.utwente.nl/org/"); ;
        }

        private void Browser4_NavigationCompleted1(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // Only the page the link opened is cleaned up.
            Browser4.NavigationCompleted -= Browser4_NavigationCompleted1;
            // (remove unwanted ads etc)
            // Clean up element

            Browser4.ExecuteScriptAsync("document.getElementById('status').remove();var nodes = document.getElementsByTagName('p');for (var i = 0, len = nodes.length; i != len; ++i) {nodes[0].parentNode.removeChild(nodes[0]);}");
        }

        private void button4_Click_1(object sender, EventArgs e)
        {
            // Stores the page currently shown as the sdr_url setting, which button5 opens again
            // later.
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.sdr_url, Browser4.Source);

        }

        private void button5_Click_1(object sender, EventArgs e)
        {
            // Opens the saved SDR page, or a built-in default page when no sdr_url has been
            // stored.
            OpenUrlInSDRBrowser((RegistrySettings.GetSetting(RegistrySettings.SettingName.sdr_url) ?? "http://websdr.heppen.be/").ToString());
        }

        private void linkLabel2_LinkClicked_2(object sender, WF.LinkLabelLinkClickedEventArgs e)
        {
            OpenUrlInSDRBrowser("http://rx.linkfanel.net/");
        }

        private void tabControl_DrawItem(object sender, WF.DrawItemEventArgs e)
        {
            // Draws the tab headers only in OwnerDrawFixed mode. Tabs are drawn with white text on
            // black, and the selected tab with black text on dark gray.
            if (tabControl.DrawMode != WF.TabDrawMode.OwnerDrawFixed)
            {
                return;
            }

            var _tabPage = tabControl.TabPages[e.Index];
            var _tabBounds = tabControl.GetTabRect(e.Index);

            var _textBrush = new SolidBrush(Color.White);
            var _tabBackgroundBrush = new SolidBrush(Color.Black);

            var _stringFlags = new StringFormat();
            _stringFlags.Alignment = StringAlignment.Center;
            _stringFlags.LineAlignment = StringAlignment.Center;
             
            // Masking e.State with Selected gives a non-zero value only for the selected tab, and
            // Convert.ToBoolean turns that into true.
            if (Convert.ToBoolean(e.State & WF.DrawItemState.Selected))
            {
                _tabBackgroundBrush.Color = Color.DarkGray;
                _textBrush.Color = Color.Black;
            }


            // For side tabs, the drawing origin is moved to the tab centre and rotated, 270
            // degrees for left tabs and 90 for right tabs. The bounds are then rebuilt around that
            // origin with width and height swapped. For example a 30x80 tab at (0,100) has its
            // centre at (15,140), and its bounds become (-40,-15,80,30).
            if (tabControl.Alignment == WF.TabAlignment.Left || tabControl.Alignment == WF.TabAlignment.Right)
            {
                float _rotateAngle = 90;
                
                if (tabControl.Alignment == WF.TabAlignment.Left)
                {
                    _rotateAngle = 270;
                }
            
                var _cp = new PointF(_tabBounds.Left + (_tabBounds.Width / 2), _tabBounds.Top + (_tabBounds.Height / 2));
                e.Graphics.TranslateTransform(_cp.X, _cp.Y);
                e.Graphics.RotateTransform(_rotateAngle);
                _tabBounds = new Rectangle(-(_tabBounds.Height / 2), -(_tabBounds.Width / 2), _tabBounds.Height, _tabBounds.Width);
            }
            
            e.Graphics.FillRectangle(_tabBackgroundBrush, _tabBounds);
            e.Graphics.DrawString(_tabPage.Text, e.Font, _textBrush, _tabBounds, new StringFormat(_stringFlags));
            // The transform is reset so the rotation does not carry into later drawing on the same
            // Graphics object.
            e.Graphics.ResetTransform();
            
            _textBrush.Dispose();
            _tabBackgroundBrush.Dispose();
        }

        /// <summary>
        /// Unchecks automatic mapping of the last contact first. A grid with more than 250 rows and
        /// the ALL filter selected asks for confirmation before button7_ClickAsync is called with
        /// true, and declining does nothing. In every other case button7_ClickAsync is called with
        /// false straight away. The call is not awaited.
        /// </summary>
        private void button7_Click(object sender, EventArgs e)
        {
            this.checkBoxAutoMapLastContact.Checked = false;

            if (dataGridView2.RowCount > 250 && this.radioButtonALL.Checked)
            {
                if (MessageBox.Show("The first time you run this it can take a very long time if you have many hundreds or thousands of contacts in your local logbook.\n\nIt will run in the background and you'll get a message when it completes.\n\nDo you want to continue ?", "WARNING!", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    button7_ClickAsync(null, null, true);
                }
            }
            else
            {
                button7_ClickAsync(null, null, false);
            }
        }
    }
}
