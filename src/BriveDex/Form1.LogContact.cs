/*
 * Handles the logging form's main actions: saving a contact, polling the rig, spotting on a DX
 * cluster, driving a web SDR page and checking for updates. button1_Click reads the form fields
 * and registry settings into a Contact, clears the form, stores the contact through SQLDataLayer
 * and, when online, pushes it to the cloud logbook, eQSL and QRZ along with any selected SSTV
 * images and recordings. timerRadioMonitor_Tick polls the rig on thread-pool tasks, and the
 * results come back to the UI thread through Invoke to update the frequency box, the meters and
 * the mode selector. The frequency is held as kHz text in textBoxFreq, and band lookup, spotting,
 * SDR tuning and the cloud rig report all start from it. The SDR toggle, SetSdr and the navigation
 * handler share sdr_playing, haveMuted and webSdrManuallyMuted to track play and mute state.
 */
using StationMaster.Classes;
using System.Diagnostics;
using Microsoft.Web.WebView2.Core;
using AmateurBandLib;
using Color = System.Drawing.Color;
using System.Text.Json;

namespace BriveDex
{
    public partial class Form1 : Form
    {

        /// <summary>
        /// Saves the contact on the form. It first speaks a confirmation in RUN mode and then
        /// validates the mode, callsign and frequency; a failed check returns early, and only the
        /// missing mode shows a message. The form is reset before the awaited database save, so the
        /// contact is built entirely from values captured beforehand. After the local save, the
        /// returned row ID links the local record to its cloud, eQSL and QRZ copies.
        /// </summary>
        private async void button1_Click(object sender, EventArgs e)
        {
            addPolyLineToWorkedMAP(MYQRZData, QRZData_B);

            // Each report is spoken once character by character and once whole. For example, "59"
            // adds "  5  9, 59, ", which gives "thank you for   5  9, 59, " before the sent report
            // follows.
            if (radioRUN.Checked)
            {
                string speech;
                speech = "";
                speech += "thank you for ";
                foreach (var item in textBoxRcvReport.Text.ToArray())
                {
                    speech += "  " + item;
                }
                speech += ", " + textBoxRcvReport.Text + ", ";

                speech += " your report is ";
                foreach (var item in textBoxSntReport.Text.ToArray())
                {
                    speech += "  " + item;
                }
                speech += ", " + textBoxSntReport.Text + ", ";
                

                Random rnd = new Random();

                speech += randomGreating[rnd.Next(1, randomGreating.Count)] + " ";

                SpeakWorksAsync(speech);

            }
 

                // If the button text shows "RECORDING", a click is raised here before the save and
                // raised again near the end of the method.
                bool wasRecording = button1.Text.Contains("RECORDING");
            if (wasRecording)
            {
                button1.PerformClick();
            }
            // A mode is required, because the cast at the use_mode line reads SelectedItem and
            // would fail on null.
            if (comboBoxMODE.SelectedItem == null)
            {
                MessageBox.Show("Please select a mode!");
                return;
            }

            // All spaces are removed, not only the ends, so "G 4 ABC" becomes "G4ABC". Anything
            // shorter than 3 characters ends the save without a message.
            textBoxCalLSign.Text = textBoxCalLSign.Text.Replace(" ", "").Trim();

            if (textBoxCalLSign.Text.Length < 3)
            {
                return;
            }

            // The name and comments boxes hold placeholder words that ResetLogForm puts there. Any
            // text that contains those words is cleared, so the placeholders are never logged.
            if (textBoxComments.Text.Contains("comments")) { textBoxComments.Clear(); }
            if (textBoxName.Text.Contains("name")) { textBoxName.Clear(); }

            labelContactsCounter.Text = "0";

            string my_callsign;

            my_callsign = (string)(RegistrySettings.GetSetting(RegistrySettings.SettingName.user_callsign) ?? "");

            string band;

            // The frequency box holds kHz. Text that does not parse as a number stops the save
            // silently, before any contact is built.
            if (double.TryParse(textBoxFreq.Text, out double freq))
            {
                band = GetBandFromFreq(freq);
            }
            else
            {
                return;
            }

            string use_mode = ((ComboboxItem)comboBoxMODE.SelectedItem).Value.ToString();

            string String_DXCC;
            string String_COUNTRY;

            String_DXCC = "";
            String_COUNTRY = "";

            if (comboBoxDCXX.SelectedIndex > 0) // zero is Select is an option, but empty
            {
                String_DXCC = ((ComboboxItem)comboBoxDCXX.SelectedItem).Value.ToString() ?? "";
                String_COUNTRY = ((ComboboxItem)comboBoxDCXX.SelectedItem).Text.ToString() ?? "";
            }
            else
            {
                // With the placeholder row selected, whatever the user typed in the combo box is
                // kept as the country and no DXCC code is stored.
                String_COUNTRY = comboBoxDCXX.Text ?? "";
            }

            // The "locator" placeholder is emptied here, so the GridSquare check below sees a zero
            // length and stores null.
            if (textBoxLOCATOR.Text == "locator")
            {
                textBoxLOCATOR.Text = "";
            }

            // Registry values supply the station details, with defaults of "10w" for power and
            // "DX" for contest_id. A locator is stored only when its trimmed length is 4 or 6; for
            // example, "IO91" is kept and "IO9" becomes null.
            var log = new Contact()
            {
                TS = DateTime.Parse(dateTimeStartTime.Value.ToUniversalTime().ToString()),
                band = band,
                call = textBoxCalLSign.Text.Trim().ToUpper(),
                comment = textBoxComments.Text,
                freq = textBoxFreq.Text,
                name = textBoxName.Text,
                rcv = textBoxRcvReport.Text,
                snt = textBoxSntReport.Text,
                mode = use_mode,
                power = (string)(RegistrySettings.GetSetting(RegistrySettings.SettingName.user_power) ?? "10w"),
                myGridSquare = (string)(RegistrySettings.GetSetting(RegistrySettings.SettingName.user_gridsquare) ?? ""),
                myCqZone = (string)(RegistrySettings.GetSetting(RegistrySettings.SettingName.user_cqzone) ?? ""),
                operatorName = (string)(RegistrySettings.GetSetting(RegistrySettings.SettingName.user_name) ?? ""),
                contest_id = (string)(RegistrySettings.GetSetting(RegistrySettings.SettingName.contest_id) ?? "DX"),
                station_callsign = my_callsign,
                Lat = null,
                Lon = null,
                GridSquare = (textBoxLOCATOR.Text.Trim().Length == 4 || textBoxLOCATOR.Text.Trim().Length == 6) ? textBoxLOCATOR.Text.Trim() : null,
                SentNr = null,
                rig_name = null,
                dxcc = String_DXCC,
                country = String_COUNTRY,
                DateIsSet = true, // This is a new contact, so it's date is already as we want it to be.
            };

            // When CAT power logging is on, the rig's reported power replaces the registry value,
            // for example 100 becomes "100w". A reading of zero or less, a missing rig or any
            // exception keeps the registry power.
            bool log_cat_power = bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.log_cat_power) ?? "False").ToString());

            if (log_cat_power)
            {
                try
                {
                    if(SMRig !=null)
                    {
                        int powerOut = SMRig.GetPowerSetting();
                        if (powerOut > 0)
                        {
                            log.power = powerOut.ToString() + "w";
                        }
                    }
                }
                catch (Exception)
                {
                    //ignored
                }

            }

            // The rig name is optional, so a failure from the rig leaves rig_name null and the
            // save goes on.
            try
            {
                if (SMRig != null)
                {
                    log.rig_name = SMRig.GetName();
                }
            }
            catch (Exception )
            {
                //ignored
            }


            // For a mode that is a key in sub_mode_map, the selected value is kept as sub_mode and
            // mode becomes the mapped parent value. For example, a selected key X stores sub_mode
            // X and mode sub_mode_map[X].
            if (sub_mode_map.ContainsKey(use_mode))
            {
                log.sub_mode = use_mode;
                log.mode = sub_mode_map[use_mode];
            }


            // A non-empty received exchange marks this as a contest contact, and the QSO counter
            // becomes the sent serial number.
            if (textBoxContentRecieved.Text.Trim().ToUpper().Length > 0)
            {
                log.contest_recieved = textBoxContentRecieved.Text.Trim().ToUpper();
                log.SentNr = labelQSOCounter.Text;
                // When the counter is hidden, the sent exchange is stored with its "ITU:" and
                // "CQ:" prefixes removed. For example, "ITU: 27" becomes "27".
                log.MiscText = (labelQSOCounter.Visible) ? labelQSOCounter.Text : textBoxContentSENT.Text.Trim().Replace("ITU:","").Trim().Replace("CQ:","").Trim();
            }
            var files = new List<string>();
            foreach (Control c in flowLayoutPanel1.Controls)
            {
                if (c is PictureBox && c.Padding != new Padding(0)) //Only selected images have padding.
                {
                    // Every selected picture is collected and deselected here, whatever the user
                    // answers below, so the selection does not carry over to the next contact.
                    files.Add(((PictureBox)c).ImageLocation);

                    // Remove Selected Images
                    c.Tag = null;
                    c.Padding = new Padding(0);
                }
            }

            // Choosing Yes overrides any mode set above with SSTV and clears sub_mode. The image
            // upload further down runs only when the mode is still SSTV, so choosing No skips the
            // upload.
            if (files.Count > 0)
            {
                if ((MessageBox.Show("The selected SSTV images will be uploaded to logbook-cloud.example, you will be able to delete them online.", "Log SSTV QSO", MessageBoxButtons.YesNo) == DialogResult.Yes))
                {
                    log.mode = "SSTV";
                    log.sub_mode = "";
                }
            }

            // The form is cleared before the database await, so the operator can type the next
            // contact while the save and uploads run.
            ResetLogForm();
            textBoxCalLSign.Focus();

            var dataLayer = new SQLDataLayer();

            // DxlogNewContact returns the local record ID. Every later step uses this ID to attach
            // cloud, eQSL and QRZ identifiers to the same record.
            string ID = await dataLayer.DxlogNewContact(log, true);

            // All remote uploads happen only when online. The cloud ID returned by
            // AddAdifToSMCloudAsync is stored against the local ID and is also the key for the
            // SSTV images and MP3s.
            if (InternetAvailable())
            {
                Dictionary<string, string> sync_log = SQLDataLayer.ConvertLogToDict(log);
                string SMnLogID = await StationMaster.SMCloudAPI.AddAdifToSMCloudAsync(sync_log);
                Log("Sent to logbook-cloud.example ID " + SMnLogID);

                new SQLDataLayer().SetCloudId(ID, SMnLogID);

                // send sstv images for this log
                if (files.Count > 0 && log.mode == "SSTV")
                {
                    new StationMaster.SMCloudAPI().PostSSTVImages(files, SMnLogID);
                    Log($"Uploaded {files.Count} SSTV Images");
                }


                // Recordings are uploaded with this contact and then cleared, so each contact gets
                // only its own recordings.
                if (wavList.Count > 0)
                {
                    Log($"Uploading {wavList.Count} MP3s - START");
                    await LogMP3(wavList, SMnLogID);
                    Log($"Uploading {wavList.Count} MP3s - DONE");
                    wavList.Clear();
                    button2.Hide();
                }


                // The eQSL upload needs three settings: upload enabled, a non-empty username and a
                // non-empty password. If any one is missing, the upload is skipped without a
                // message.
                if (bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.eqsl_auto_contact_upload_enabled) ?? "False").ToString()))
                {
                    if (!string.IsNullOrEmpty((RegistrySettings.GetSetting(RegistrySettings.SettingName.eqsl_username) ?? "").ToString()))
                    {
                        if (!string.IsNullOrEmpty((RegistrySettings.GetSetting(RegistrySettings.SettingName.eqsl_password) ?? "").ToString()))
                        {
                            StationMaster.Classes.Eqsl.UploadContactById(ID);
                            Log($"Sent to eQSL.cc");
                        }
                    }

                }

                if (bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.qrz_auto_contact_upload_enabled) ?? "False").ToString()))
                {
                    if (!string.IsNullOrEmpty((RegistrySettings.GetSetting(RegistrySettings.SettingName.qrz_api_key) ?? "").ToString()))
                    {
                        // The QRZ upload sends the ADIF built from the stored record rather than
                        // from the in-memory Contact. The ID returned by QRZ is saved against the
                        // local record.
                        var res = await StationMaster.QrzAPI.AddAdifToQRZAsync(new SQLDataLayer().GetAdiItemFromLog(ID));
                        new SQLDataLayer().setQrzId(ID, res);
                        Log($"Sent to QRZ.com");
                    }

                }
            }
            else
            {
                // Offline the recordings cannot go with this contact, so they are dropped rather
                // than uploaded with a later one.
                wavList.Clear();
                button2.Hide();
            }

            // Raises the same click as at the start, so the recording state shown before the save
            // is restored.
            if (wasRecording)
            {
                button1.PerformClick();
            }

            ReloadLogsLists();

            // A tab_for_go value of -1, which is also the default when the setting is absent,
            // leaves the current tab in place. Any higher value switches to the General Logging
            // tab.
            if (int.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.tab_for_go) ?? "-1").ToString()) > -1)
            {
                SlectTabByTabText("General Logging");
            }

            textBoxCalLSign.Focus();
        }

        /// <summary>
        /// Puts the form back to its idle state. The placeholder words set here are the ones
        /// button1_Click and SpotOnCluster look for and treat as empty.
        /// </summary>
        private void ResetLogForm()
        {
            textBoxCalLSign.Clear();
            textBoxContentRecieved.Clear();
            textBoxRcvReport.Text = "59";
            textBoxSntReport.Text = "59";
            textBoxName.Text = "name";
            textBoxComments.Text = "comments";
            comboBoxDCXX.SelectedIndex = 0;
            textBoxLOCATOR.Text = "locator";
        }




        /// <summary>
        /// Takes a frequency in kHz and converts it to whole Hz for AmateurBand, for example
        /// 14074.5 kHz becomes 14074500 Hz. The result is null when no band matches and neither
        /// override below applies.
        /// </summary>
        private static string GetBandFromFreq(double _freq)
        {
            string band = AmateurBand.FromHz((long)Math.Floor(_freq * 1000))?.Name;

            // Both ranges exclude their end points. For example, 27555 becomes "11m" and 14200
            // becomes "20m", while exactly 14000 keeps the AmateurBand result.
            if (_freq > 25000 && _freq < 28000)
            {
                band = "11m";
            }
            else if (_freq > 14000 && _freq <14351)
            {
                band = "20m";
            }

            return band;
        }

        private void openLogFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Station Master is not like other logging programs, you probably don't need to touch the database, please use the Import / Export menus.", Application.ProductName);

            try
            {
                Process.Start(new ProcessStartInfo(SQLDataLayer.LogFolder) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void textBoxFreq_TextChanged(object sender, EventArgs e)
        {
        }

        private void button3_Click(object sender, EventArgs e)
        {
            SpotOnCluster();
        }
        /// <summary>
        /// Queues a DX spot string on one of two lists, chosen by frequency. Spotting your own
        /// callsign needs a confirmation, and a callsign shorter than 3 characters is rejected with
        /// a message.
        /// </summary>
        private void SpotOnCluster()
        {
            textBoxCalLSign.Text = textBoxCalLSign.Text.Replace(" ", "").Trim();

            if (textBoxCalLSign.Text.ToUpper().Trim() == (RegistrySettings.GetSetting(RegistrySettings.SettingName.user_callsign) ?? "").ToString().ToUpper().Trim())
            {
                if (DialogResult.Yes != MessageBox.Show("Spotting yourself can get you banned from some clusters, are you sure?", System.Windows.Forms.Application.ProductName, MessageBoxButtons.YesNo))
                {
                    Log("Spot cancelled.`");
                    return;
                }
            }

            if (textBoxCalLSign.Text.ToUpper().Trim().Length < 3)
            {
                MessageBox.Show("Invalid Callsign", Application.ProductName);
                Log("Spot cancelled.`");
                return;
            }

            // Text that still contains the "comments" placeholder is sent as "CQ".
            string comments = (textBoxComments.Text.Contains("comments")) ? "CQ" : textBoxComments.Text;

            if (double.TryParse(textBoxFreq.Text, out double fFreq))
            {
                // A value under 1000 is taken as MHz and scaled only for the range test below. For
                // example, 27.555 becomes 27555 and goes to the 11m list, while the spot string
                // keeps the text as typed.
                if (fFreq < 1000)
                {
                    fFreq = (fFreq * 1000);
                }

                if (fFreq > 25000 && fFreq < 28000)
                {
                    var arg_11m = $"dx {textBoxFreq.Text} {textBoxCalLSign.Text.ToUpper()} {comments}";
                    OurSpotList_11m.Add(arg_11m);
                    Log("You spotted `" + arg_11m + "` on DX Cluster #2 ");
                }
                else
                {
                    var arg_2 = $"dx {textBoxFreq.Text} {textBoxCalLSign.Text.ToUpper()} {comments}";
                    OurSpotList.Add(arg_2);
                    Log("You spotted `" + arg_2 + "` on DX Cluster #1");
                }

            }
        }

        /// <summary>
        /// Polls the rig on each tick unless the PTT is down. Frequency, rig name and mode are read
        /// on thread-pool tasks, so the UI thread does not wait on the CAT link, and each result is
        /// marshalled back to the UI thread separately.
        /// </summary>
        private void timerRadioMonitor_Tick(object sender, EventArgs e)
        {
            if (pttDown) // If ptt is down, then ignore cat requests, as we are transmitting
            {
                return;
            }

            try
            {
                var settingString = RegistrySettings.GetSetting(RegistrySettings.SettingName.rig_control_enabled);

                bool rigContEnabled;

                // If the setting is missing, the "0" fallback does not parse as a bool, so nothing
                // is polled. A dead rig stops rig control on this tick.
                if (bool.TryParse(settingString?.ToString() ?? "0", out rigContEnabled))
                {
                    if (rigContEnabled)
                    {
                        if (SMRig == null)
                        {
                            return;
                        }

                        if (SMRig != null && !SMRig.RigAlive())
                        {
                            StopRigControl();
                            return;
                        }

                        // While the mode list is open, polling is skipped, so a rig update does
                        // not change the list under the user.
                        if (comboBoxMODE.DroppedDown == false)
                        {
                            Task.Run(() => GetFreqFromRadio());
                            Task.Run(() => Program.rig_name = SMRig.GetName());

                        }

                        if (comboBoxMODE.SelectedIndex > -1) // don't mess with user "data" mode selection.
                        {
                            string mode = ((ComboboxItem)comboBoxMODE.SelectedItem).Value.ToString();

                            // A selected mode from non_radio_modes belongs to the user and is
                            // never replaced by the rig's mode.
                            if (comboBoxMODE.DroppedDown == false && !non_radio_modes.Contains(mode))
                            {
                                Task.Run(() => GetModeFromRadio());
                            }
                        }
                        else if (comboBoxMODE.DroppedDown == false)
                        {
                            // With no mode selected, the rig's mode is always fetched, so the
                            // selector fills itself on the next tick after a failed match.
                            Task.Run(() => GetModeFromRadio());
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                Log("Rig Control Error (error number 10001): " + ex.Message);
            }



        }

        /// <summary>
        /// Runs on a pool thread. The rig's mode string is sent to SetModeSelectorValue through
        /// Invoke, because combo box changes have to happen on the UI thread.
        /// </summary>
        private void GetModeFromRadio()
        {

            if (bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.rig_control_enabled) ?? "False").ToString()))
            {
                string mode = SMRig.GetMode();
                currentRigMode = mode;
                Invoke(new Action<string>(SetModeSelectorValue), mode);
            }
        }


        private void SetModeSelectorValue(string _mode)
        {
            currentRigMode = _mode;

            try
            {
                if (comboBoxMODE.SelectedIndex > -1)
                {
                    string mode = ((ComboboxItem)comboBoxMODE.SelectedItem).Value.ToString();

                    if (!non_radio_modes.Contains(mode))
                    {
                        // If the rig's mode text matches no item exactly, FindStringExact gives -1
                        // and the selection is cleared. The next tick then takes the no-selection
                        // branch and tries again.
                        comboBoxMODE.SelectedIndex = comboBoxMODE.FindStringExact(_mode);
                    }
                }
                else
                {
                    comboBoxMODE.SelectedIndex = comboBoxMODE.FindStringExact(_mode);
                }
            }
            catch (Exception ex)
            {
                Log(_mode + " " + ex.Message);
            }

        }

        private async void GetFreqFromRadio()
        {

            if (SMRig != null)
            {

                // The rig reports Hz. UpdateFrequencyBoxAndMeterValues converts it to kHz for
                // display.
                double frequency = SMRig.GetFreqHz();

                UpdateFrequencyBoxAndMeterValues(frequency);
            }
        }

        /// <summary>
        /// Called from a pool thread. It invokes itself on the UI thread and then refreshes the
        /// meters, the power label, the frequency box and the spot-on-frequency label.
        /// </summary>
        private void UpdateFrequencyBoxAndMeterValues(double f)
        {

            if (InvokeRequired)
            {
                Invoke(new Action<double>(UpdateFrequencyBoxAndMeterValues), f);
            }
            else
            {

                if (SMRig != null)
                {
                    try
                    {
                        progressBarSMETER1.Value = SMRig.GetSMeterA();
                        // Readings of 127.5 or more set the colour flag to true, and lower
                        // readings set it back to false, so the colour follows every reading.
                        if (progressBarSMETER1.Value >= 127.5)
                        {
                            SetProgressBarColour(progressBarSMETER1.Handle, true);
                        }
                        else
                        {
                            SetProgressBarColour(progressBarSMETER1.Handle, false);
                        }

                        progressBarSMETER2.Value = SMRig.GetSMeterB();
                        if (progressBarSMETER2.Value >= 127.5)
                        {
                            SetProgressBarColour(progressBarSMETER2.Handle, true);
                        }
                        else
                        {
                            SetProgressBarColour(progressBarSMETER2.Handle, false);
                        }

                        int radio_p = SMRig.GetPowerSetting();
                        labelPOWER.Text = $"Radio Power: {radio_p} watts";

                    }
                    catch (Exception e)
                    {
                        SMDebug.Log("Meter Error: "+e.ToString());
                    }
                }
                

                // Hz becomes kHz, formatted with the invariant culture. For example, 14074000
                // becomes "14074".
                string radio_Frequency = ((f / 1000)).ToString(System.Globalization.CultureInfo.InvariantCulture);

                // When the box already shows this frequency, the method stops here, which also
                // skips the spot-label refresh below.
                if (textBoxFreq.Text == radio_Frequency)
                {
                    return;
                }

                // The box is not overwritten while the user is typing in it, but the spot label
                // below is still refreshed.
                if (!textBoxFreq.Focused)
                {
                    textBoxFreq.Text = radio_Frequency;
                    SortTreeView(treeView1); // SORT THE CLUSTER LIST BY FREQUENCY
                }

                List<ClusterSpot> local_cluster_spots = ClusterSpots;

                labelSpotOnFrequency.Text = "";
                foreach (var item in local_cluster_spots)
                {
                    try
                    {
                        // A spot matches only when its parsed frequency equals the displayed kHz
                        // value exactly, and the first match wins. A spot whose frequency does not
                        // parse is skipped.
                        if (((f / 1000) == double.Parse(item.freq)))
                        {
                            labelSpotOnFrequency.Text = item.dx_callsign;
                            break;
                        }
                    }
                    catch (Exception )
                    {
                        //ignored
                    }
                }
            }
        }

        /// <summary>
        /// Enter sends the typed kHz value to the rig and reports it to the cloud. Text that does
        /// not parse does nothing.
        /// </summary>
        private void textBoxFreq_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Enter)
            {
                if (double.TryParse(textBoxFreq.Text, out double f))
                {
                    if (SMRig != null)
                    {
                        SMRig.SetFreqKHz(f);
                    }

                    // Report New Freq to cloud
                    ReportRigSettingsToCloud(f);
                }
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            settingsForm.ShowDialog();
        }

        /// <summary>
        /// Sends mode, frequency, operating mode, PTT state and rig name to the cloud, but only
        /// when something differs from the last report. Operating modes 2 and 3 are always sent.
        /// </summary>
        private void ReportRigSettingsToCloud(double frequency)
        {
            string selectedMode = "SSB";
            try
            {
                // With no mode selected, the cast gives null and reading Value throws, so the
                // "SSB" default stays.
                selectedMode = ((ComboboxItem)comboBoxMODE.SelectedItem).Value.ToString();
            }
            catch (Exception)
            {
                //ignored
            }
           
            
            if (InternetAvailable())
            {
                if (lastFreqReported == frequency &&  lastPttStatusReported == pttDown && lastOpModeReported == log_mode && lastselectedmode == selectedMode && log_mode != 2 && log_mode != 3) // 2 and 3 should change every itme
                {
                    // Do not spam.
                    return;
                }

                // The last reported values are stored before the send, so a failed send is not
                // retried until a value changes.
                lastOpModeReported = log_mode;
                lastPttStatusReported = pttDown;
                lastFreqReported = frequency;
                lastselectedmode = selectedMode;

                Dictionary<string, string> values = new Dictionary<string, string>
            {
                { "mode", selectedMode ?? "SSB" },
                { "freq", frequency.ToString() },
                { "op_mode", log_mode.ToString() },
                {"ptt_down",pttDown ? "1" : "0"}
            };

                // Report rig name
                string rig_name_override;
                // A non-empty override, sent in upper case, takes precedence over the name last
                // read from the rig by the timer.
                rig_name_override = (string)(RegistrySettings.GetSetting(RegistrySettings.SettingName.rig_name_override) ?? "");
                if (rig_name_override.Length > 0)
                {
                    values.Add("rig_name", rig_name_override.ToUpper());
                }
                else if( Program.rig_name != null)
                {
                    values.Add("rig_name", Program.rig_name);
                }

                new StationMaster.SMCloudAPI().ReportRadioSettingsToCloud(values);

            }



        }
        /// <summary>
        /// Runs a script in the first browser tab that finds the header cell whose text is "Grid
        /// Square" and returns the text of its next sibling, provided that sibling has the "di"
        /// class.
        /// </summary>
        public async Task<string> GetGridSquareFromQrzTabAsync()
        {
            string script = @"
            (function() {
                var headers = document.querySelectorAll('.dh');
                for (var i = 0; i < headers.length; i++) {
                    if (headers[i].textContent.trim() === 'Grid Square') {
                        var gridSquareCell = headers[i].nextElementSibling;
                        if (gridSquareCell && gridSquareCell.classList.contains('di')) {
                            return gridSquareCell.textContent.trim();
                        }
                    }
                }
                return null;
            })();";

            try
            {
                string result = await Browser1.ExecuteScriptAsync(script);
                // ExecuteScriptAsync returns the result as JSON, so deserializing removes the
                // string quotes, and a script result of null comes back as null. Errors are logged
                // and also give null.
                return JsonSerializer.Deserialize<string>(result);
            }
            catch (Exception ex)
            {
                Log("Error getting grid square from QRZ Tab: " + ex.Message);
                return null;
            }
        }

        public async Task<string> GetNameFromQrzTabAsync()
        {
            return null;
        }

        /// <summary>
        /// Toggles the web SDR. Starting tunes to the box frequency, which loads the page on first
        /// use. Stopping mutes the page and sets webSdrManuallyMuted, so later tuning does not
        /// unmute it.
        /// </summary>
        private void button3_Click_1(object sender, EventArgs e)
        {
            if (!sdr_playing)
            {
                sdr_playing = true;

                // Change buttons colour to green to show its playing and clicking it will stop
                button3.BackColor = Color.Green;

                // Tune the WebSDR in...
                if (double.TryParse(textBoxFreq.Text, out double f))
                {
                    webSdrManuallyMuted = false;
                    SetSdr((f).ToString(System.Globalization.CultureInfo.InvariantCulture),true);
                }

                // haveMuted is set only by the stop branch, so the page's mute is toggled back
                // only when this code muted it.
                if (haveMuted)
                {
                    haveMuted = false;
                    try
                    {
                        Browser4.ExecuteScriptAsync("toggle_or_set_mute();");
                    }
                    catch (Exception)
                    {
                        //ignored
                    }

                   // ... and unmute it
                    
                }


            }
            else
            {
                sdr_playing = false;

                // The stopped colour follows the dark_mode setting: dark gray in dark mode and
                // orange otherwise.
                if (bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.dark_mode) ?? "False").ToString()))
                {
                    button3.BackColor = System.Drawing.Color.DarkGray;
                }
                else
                {
                    button3.BackColor = System.Drawing.Color.Orange;
                }

                 Browser4.ExecuteScriptAsync("setmute(true);");
                 webSdrManuallyMuted = true;
                // toggle_or_set_mute flips the page's mute state, so it is called only once per
                // stop, and haveMuted records the call for the next start.
                if (!haveMuted)
                {
                    haveMuted = true;
                    Browser4.ExecuteScriptAsync("toggle_or_set_mute();");
                }

                // mute it
            }


        }

        /// <summary>
        /// Tunes the web SDR by running page scripts. It can be called from any thread, because it
        /// invokes itself on the UI thread first.
        /// </summary>
        private void SetSdr(string freq, bool auto_start = false)
        {

            if (InvokeRequired)
            {
                Invoke(new Action<string, bool>(SetSdr), freq, auto_start);
            }
            else
            {

                // First Time Load
                if(Browser4.Source.ToString() == "about:blank" & auto_start)
                {
                    // On first use the page is loaded from the sdr_url setting.
                    // NavigationCompleted restarts the toggle so that tuning happens after the
                    // load.
                    button3.Text = "Loading...";
                    Browser4.NavigationCompleted += Browser4_NavigationCompleted;
                    OpenUrlInSDRBrowser((RegistrySettings.GetSetting(RegistrySettings.SettingName.sdr_url) ?? "http://websdr.heppen.be/").ToString());
                }



                // A blank page has nothing to run scripts against, so tuning stops here.
                if (Browser4.Source.ToString() == "about:blank")
                {
                    return;   
                }

                    Browser4.ExecuteScriptAsync("setView(0);");

                try
                {
                    if (double.TryParse(freq, out double f))
                    {
                        // The SDR page is given kHz. A value under 1000 is taken as MHz and
                        // scaled, for the page and for the sideband choice below.
                        if(f < 1000)
                        {
                            f = f * 1000;
                        }
                        
                        // The frequency is set in several ways, by the frequency function, the
                        // input box and the keyup handler, each with the same kHz value.
                        Browser4.ExecuteScriptAsync($"setfreqif('{f}');");

                        Browser4.ExecuteScriptAsync($"document.getElementById('id-freq-input').value='{f}';freqset_complete(1);");

                        Browser4.ExecuteScriptAsync($"freqset_keyup('{f}', null);");

                        Browser4.ExecuteScriptAsync($"console.log('freq set to {f}'); ");

                        // The ranges are tested in order and each bound is strict. A value of
                        // exactly 4000, 7500 or 15000 picks no sideband in its own branch and may
                        // fall through to the last branch.
                        if (f > 3000 && f < 4000)
                        {
                        // LSB
                        Browser4.ExecuteScriptAsync(@"document.getElementById('3-id-mode-col').click();if(document.getElementById('3-id-mode-col').innerText != 'LSB'){document.getElementById('3-id-mode-col').click();};");
                        Browser4.ExecuteScriptAsync($"set_mode('lsb');");
                        Browser4.ExecuteScriptAsync($"setmf('lsb', -2.7, -0.3);");
                        }
                        else if (f > 7000 && f < 7500)
                        {
                            // LSB
                            Browser4.ExecuteScriptAsync(@"document.getElementById('3-id-mode-col').click();if(document.getElementById('3-id-mode-col').innerText != 'LSB'){document.getElementById('3-id-mode-col').click();};");
                            Browser4.ExecuteScriptAsync($"set_mode('lsb');");
                            Browser4.ExecuteScriptAsync($"setmf('lsb', -2.7, -0.3);");
                        }

                        else if (f > 14000 && f < 15000)
                        {
                            // USB
                            Browser4.ExecuteScriptAsync(@"document.getElementById('4-id-mode-col').click();if(document.getElementById('4-id-mode-col').innerText != 'USB'){document.getElementById('4-id-mode-col').click();};");
                            Browser4.ExecuteScriptAsync($"set_mode('usb');");
                            Browser4.ExecuteScriptAsync($"setmf('usb', 0.3, 2.7);");
                        }
                        else if (f > 1000 && f < 2000)
                        {
                            // LSB
                            Browser4.ExecuteScriptAsync(@"document.getElementById('3-id-mode-col').click();if(document.getElementById('3-id-mode-col').innerText != 'LSB'){document.getElementById('3-id-mode-col').click();};");
                            Browser4.ExecuteScriptAsync($"set_mode('lsb');");
                            Browser4.ExecuteScriptAsync($"setmf('lsb', -2.7, -0.3);");
                        }

                        else if (f > 10000)
                        {
                            // USB
                            Browser4.ExecuteScriptAsync(@"document.getElementById('4-id-mode-col').click();if(document.getElementById('4-id-mode-col').innerText != 'USB'){document.getElementById('4-id-mode-col').click();};");
                            Browser4.ExecuteScriptAsync($"set_mode('usb');");
                            Browser4.ExecuteScriptAsync($"setmf('usb', 0.3, 2.7);");
                        }

                    // The page is unmuted only when the user has not stopped it with the toggle.
                    if (!webSdrManuallyMuted) {
                    Browser4.ExecuteScriptAsync("setmute(false);");
                    }
                        // The page's username is set to the station callsign in upper case and
                        // saved through setusernamecookie.
                        string my_callsign = (RegistrySettings.GetSetting(RegistrySettings.SettingName.user_callsign) ?? "").ToString().ToUpper().Trim();
                        Browser4.ExecuteScriptAsync("document.usernameform.username.value = encodeURIComponent('" + my_callsign.ToUpper() + "');setusernamecookie();");

                        Log("Set SDR freq to " + freq);

                    }
                }
                catch (Exception)
                {
                    Log("SRD Not loaded, open SRD tab and try again!");
                }


            }


        }

        private void Browser4_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // The toggle is called again once the page has loaded, so it starts playing: the
            // click that started the load already set sdr_playing, so it is cleared first.
            sdr_playing = false;
            // On this second call sdr_playing is false, so the toggle takes its start branch. The
            // page is no longer blank, so SetSdr now tunes it.
            button3_Click_1(null,null);
            Browser4.ExecuteScriptAsync("setView(0);");
            button3.BackColor = Color.Green;
            button3.Text = "TOGGLE WEB SDR";
        }

        private void notifyIcon1_MouseUp(object sender, MouseEventArgs e)
        {
            // Any button except the right one brings the window forward and centres it.
            if (e.Button != MouseButtons.Right)
            {
                this.BringToFront();
                this.CenterToScreen();
            }
        }

        private void exitToolStripMenuItem1_Click_1(object sender, EventArgs e)
        {
            this.Close();
        }

        private void supportToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void donateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenUrl("https://www.buymeacoffee.com/AldeZo");
        }

        /// <summary>
        /// Loads the URL in the first browser and switches to the first tab so that it is visible.
        /// </summary>
        private void OpenUrl(string url)
        {
            Browser1.Source = new Uri(url);
            tabControl.SelectedIndex = 0;
        }

        private void OpenUrlInSDRBrowser(string url)
        {
            // The page address gets the "#viewformbuttons" fragment appended.
            Browser4.Source = new Uri(url + "#viewformbuttons");
        }

        private void Form1_KeyUp(object sender, KeyEventArgs e)
        {
        }


        private void supportToolStripMenuItem1_Click(object sender, EventArgs e)
        {

        }

        private void ImportToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Compares the server's stable version with this build. It reports when this build is
        /// newer or the same, and otherwise starts the download and update. Any failure during the
        /// check shows an error and does not update.
        /// </summary>
        private async void checkForUpdatesToolStripMenuItem1_Click(object sender, EventArgs e)
        {

            try
            {
                string url = "https://api.logbook-cloud.example/version";
                // Create an HttpClient instance
                using (HttpClient client = new HttpClient())
                {
                    // Make a GET request to the specified URL
                    HttpResponseMessage response = await client.GetAsync(url);

                    // Read the response content
                    string responseBody = await response.Content.ReadAsStringAsync();

                    // An empty reply counts as a failed check, so no update is started.
                    if (string.IsNullOrEmpty(responseBody))
                    {
                        MessageBox.Show("Error, unable to check for updates, please try later.", Application.ProductName);
                        return;
                    }

                    // Versions are compared part by part, so 1.2.10 is older than 1.3.0. A newer
                    // local build is reported as a preview.
                    if (Version.TryParse(responseBody.Trim(), out Version stable) && Version.TryParse(Application.ProductVersion.Split('+')[0], out Version current))
                    {
                        if (current > stable)
                        {
                            MessageBox.Show("You are using a preview or beta version, no updates are available.\n\nYou can reinstall from the website to get back on the latest stable version if needed.", Application.ProductName);
                            return;
                        }
                    }

                    // Build metadata after '+' is dropped first, for example "1.4.2+abc" becomes
                    // "1.4.2". Only an exact text match counts as current, and anything else falls
                    // through to the update.
                    if (responseBody.Trim() == Application.ProductVersion.Split('+')[0])
                    {
                        MessageBox.Show("You are using the latest stable version!", Application.ProductName);
                        return;
                    }
                }

            }
            catch (Exception)
            {
                MessageBox.Show("Error, unable to check for updates, please try later.", Application.ProductName);
                return;
            }

            checkForUpdatesToolStripMenuItem1.Text = "Updating, Please Wait...";
            // DoEvents lets the new menu text paint before the download starts.
            Application.DoEvents();
            Invalidate();

            await DownloadAndUpdateApplicationAsync();


        }

        private void GeneralLogcsvToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }
    }
}
