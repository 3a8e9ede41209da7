using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using NAudio.Wave;
using static BriveDex.RegistrySettings;

namespace BriveDex
{
    partial class Settings
    {
        public bool RestartRequired = false;
        /// <summary>
        /// Both are read once, when the dialog is constructed, so later changes in SQLDataLayer are
        /// not seen by this instance. The name drops the extension, e.g. "dx_log.db" gives
        /// "dx_log".
        /// </summary>
        private string logFolder = SQLDataLayer.LogFolder;
        private string active_log_file_name = Path.GetFileNameWithoutExtension(SQLDataLayer.log_file_name);

        public Settings()
        {
            InitializeComponent();
            // Attached after InitializeComponent so that every control exists when Settings_Load
            // fills it.
            Load += Settings_Load;
        }

        /// <summary>
        /// Fills the controls from the stored settings each time the dialog opens, so that Save writes
        /// back what is stored now.
        /// </summary>
        private void Settings_Load(object sender, EventArgs e)
        {
            textBoxCallsign.Text = Setting(SettingName.user_callsign, "");
            textBoxOperatorName.Text = Setting(SettingName.user_name, "");
            textBoxOperatorCountry.Text = Setting(SettingName.user_country, "");
            textBoxGridSquare.Text = Setting(SettingName.user_gridsquare, "");
            textBoxITUZone.Text = Setting(SettingName.user_ituzone, "");
            textBoxCQZone.Text = Setting(SettingName.user_cqzone, "");
            textBoxPowerLevel.Text = Setting(SettingName.user_power, "");
            textBoxContestID.Text = Setting(SettingName.contest_id, "DX");
            textBoxADIFFOLDER.Text = Setting(SettingName.adif_log_folder, "");
            textBoxRIGNAME_OVERRIDE.Text = Setting(SettingName.rig_name_override, "");
            textBoxHAMLIB_SERVERIP.Text = Setting(SettingName.hamlib_server_ip, "");
            textBoxHAMLIB_SERVER_PORT.Text = Setting(SettingName.hamlib_server_port, "");
            textBoxHAMLIBPOLLInterval.Text = Setting(SettingName.hamlib_poll_interval, "");
            textBoxUDPPort.Text = Setting(SettingName.udp_server_port, "2333");
            textBoxXMLPort.Text = Setting(SettingName.xml_server_port, "3444");
            textBoxADIFforwarderPort.Text = Setting(SettingName.udp_forwarder_port, "3333");
            textBoxXMLforwarderPort.Text = Setting(SettingName.xml_forwarder_port, "4444");
            textBoxHAMClusterHostPort.Text = Setting(SettingName.ham_cluster_host_and_port, "");
            textBoxHAMClusterUSERNAME.Text = Setting(SettingName.ham_cluster_username, "");
            textBox11mClusterHostPort.Text = Setting(SettingName.cb_cluster_host_and_port, "");
            textBox11mClusterUSERNAME.Text = Setting(SettingName.cb_cluster_username, "");
            textBoxQRZUserName.Text = Setting(SettingName.qrz_username, "");
            textBoxQRZPassword.Text = Setting(SettingName.qrz_password, "");
            textBoxQrzApiKey.Text = Setting(SettingName.qrz_api_key, "");
            textBoxEQSLUSERNAME.Text = Setting(SettingName.eqsl_username, "");
            textBoxEQSLPASSWORD.Text = Setting(SettingName.eqsl_password, "");
            textBoxCloudApiKey.Text = Setting(SettingName.cloud_api_key, "");
            textBoxDefaultSrd.Text = Setting(SettingName.sdr_url, "http://hackgreensdr.org:8901/");

            checkBoxDualVFOLock.Checked = Flag(SettingName.dual_fvo_lock, "False");
            checkBoxLOGCATPOWER.Checked = Flag(SettingName.log_cat_power, "False");
            checkBoxSMETER.Checked = Flag(SettingName.digital_s_meter, "False");
            checkBoxPOWERMETER.Checked = Flag(SettingName.digital_power_meter, "False");
            checkBoxADIFserverEnable.Checked = Flag(SettingName.enable_adif_server, "True");
            checkBoxXMLserverEnable.Checked = Flag(SettingName.enable_xml_server, "True");
            checkBoxADIFforwarderEnable.Checked = Flag(SettingName.enable_adif_forwarder, "False");
            checkBoxXMLforwarderEnable.Checked = Flag(SettingName.enable_xml_forwarder, "False");
            checkBoxEnableQrzCallsignLookup.Checked = Flag(SettingName.qrz_callsign_lookup_enabled, "True");
            checkBoxQZRLOGFIRSTNAMEONLY.Checked = Flag(SettingName.qrz_callsign_lookup_log_first_name_only, "False");
            checkBoxEnableQrzAutoUpload.Checked = Flag(SettingName.qrz_auto_contact_upload_enabled, "False");
            checkBoxEnableEQSLAutoUpload.Checked = Flag(SettingName.eqsl_auto_contact_upload_enabled, "True");
            checkBoxCLOUD_AUTO_SYNC.Checked = Flag(SettingName.cloud_auto_sync, "False");
            checkBoxDarkMode.Checked = Flag(SettingName.dark_mode, "False");
            checkBoxSHOWCLOCK1.Checked = Flag(SettingName.show_clock_1, "True");
            checkBoxSHOWCLOCK2.Checked = Flag(SettingName.show_clock_2, "True");
            checkBoxMyLogHistory.Checked = Flag(SettingName.lookup_my_callsign_history, "True");
            checkBoxSuperCheckPartial.Checked = Flag(SettingName.lookup_super_check_partial, "True");
            checkBoxHideDiscord.Checked = Flag(SettingName.hide_discord, "True");
            checkBoxHideFB.Checked = Flag(SettingName.hide_fb, "True");
            checkBoxHideWhatsAPP.Checked = Flag(SettingName.hide_whatsapp, "True");
            checkBoxHideTelegram.Checked = Flag(SettingName.hide_telegram, "True");
            checkBoxHideEarth.Checked = Flag(SettingName.hide_earth, "True");
            checkBoxHideLIGHTNING.Checked = Flag(SettingName.hide_lightning, "True");
            checkBoxHidePSK.Checked = Flag(SettingName.hide_psk, "True");
            checkBoxStartSrdAuto.Checked = Flag(SettingName.sdr_auto_start, "False");
            checkBoxAutoChangeSdrFreq.Checked = Flag(SettingName.sdr_auto_change_freq, "False");
            checkBoxAutoMute.Checked = Flag(SettingName.sdr_auto_mute, "False");
            checkBoxAutoMuteMode2.Checked = Flag(SettingName.sdr_auto_mute_browser, "False");

            // Save writes OmniRig1 when no rig button is ticked, so an unset rig_name shows as OmniRig 1.
            string rig = Setting(SettingName.rig_name, "OmniRig1");
            (rig == "FLRig" ? radioButtonFLRIG : rig == "HamLib" ? radioButtonHAMLIB : rig == "TCI" ? radioButtonTCI
                : Setting(SettingName.omnirig_rig_number, "1") == "2" ? radioButtonORIG2 : radioButtonORIG1).Checked = true;

            // Matched against the string Tags given in InitializeComponent ("-1", "0", "3", "2").
            // A stored value matching none of them leaves all four unchecked.
            string tab = Setting(SettingName.tab_for_go, "-1");
            foreach (RadioButton button in new[] { radioButtonNONE, radioButtonQRZ, radioButtonMAP, radioButtonLOG })
                button.Checked = button.Tag.ToString() == tab;

            // The stored log book is listed even before its file exists, so Save always has a selection.
            string log = Path.GetFileNameWithoutExtension(Setting(SettingName.log_file_name, "dx_log.db"));
            // Cleared first so that a repeated load does not list the log books twice.
            comboBox1.Items.Clear();
            // With no log folder, only the stored log book is listed.
            if (Directory.Exists(logFolder))
                foreach (FileInfo file in new DirectoryInfo(logFolder).GetFiles("*.db"))
                    comboBox1.Items.Add(new ComboboxItem() { Text = Path.GetFileNameWithoutExtension(file.Name), Value = file });
            // FindStringExact ignores case and returns -1 when the text is absent, so a file
            // differing only in case counts as the stored log book.
            if (comboBox1.FindStringExact(log) < 0)
                comboBox1.Items.Add(new ComboboxItem() { Text = log, Value = new FileInfo(logFolder + log + ".db") });
            // The step above means this is never -1 here. Setting it raises
            // comboBox1_SelectedIndexChanged.
            comboBox1.SelectedIndex = comboBox1.FindStringExact(log);

            // Devices are matched by their stored product name, and a name no longer present
            // leaves the box with no selection.
            ListSoundDevices(comboBoxSOUNDSource, false, Setting(SettingName.sound_source, ""));
            ListSoundDevices(comboBoxAudioSPECTRUMSource, false, Setting(SettingName.spectrum_sound_source, ""));
            ListSoundDevices(comboBoxSOUNDTransmit, true, Setting(SettingName.sound_transmit, ""));
        }

        /// <summary>
        /// The fallback replaces only a null. Any stored value, whatever its type, is taken through
        /// ToString.
        /// </summary>
        private static string Setting(SettingName name, string fallback) => (GetSetting(name) ?? fallback).ToString();

        /// <summary>
        /// bool.Parse accepts only True or False, in any case and with surrounding spaces ignored.
        /// Anything else throws FormatException, which aborts Settings_Load.
        /// </summary>
        private static bool Flag(SettingName name, string fallback) => bool.Parse(Setting(name, fallback));

        /// <summary>
        /// Lists the wave in (or wave out) devices by product name; the list stays empty where winmm is missing.
        /// </summary>
        private static void ListSoundDevices(ComboBox box, bool output, string selected)
        {
            box.Items.Clear();
            try
            {
                // Inputs are counted through WaveInEvent and outputs through the winmm call
                // directly. Either may throw DllNotFoundException, which is caught below.
                int count = output ? WaveInterop.waveOutGetNumDevs() : WaveInEvent.DeviceCount;
                for (int i = 0; i < count; i++)
                {
                    WaveOutCapabilities caps = new WaveOutCapabilities();
                    if (output)
                        WaveInterop.waveOutGetDevCaps((IntPtr)i, out caps, Marshal.SizeOf(caps));
                    string name = output ? caps.ProductName : WaveInEvent.GetCapabilities(i).ProductName;
                    // The name serves as both text and value, so two devices with the same product
                    // name cannot be told apart and the first one is selected.
                    box.Items.Add(new ComboboxItem() { Text = name, Value = name });
                }
            }
            catch (DllNotFoundException)
            {
            }
            // This runs even after a caught DllNotFoundException. On an empty list it yields -1,
            // which means no selection.
            box.SelectedIndex = box.FindStringExact(selected);
        }

        private System.ComponentModel.IContainer components = null;

        private TabControl tabControl1;
        private GroupBox groupBox2, groupBox13, groupBox25;
        private Button button1, button2, button3, button4;
        private ComboBox comboBox1, comboBoxRigs, comboBoxSOUNDSource, comboBoxSOUNDTransmit, comboBoxAudioSPECTRUMSource;
        private RadioButton radioButtonORIG1, radioButtonORIG2, radioButtonFLRIG, radioButtonHAMLIB, radioButtonTCI;
        private RadioButton radioButtonNONE, radioButtonQRZ, radioButtonMAP, radioButtonLOG;
        private TextBox textBoxCallsign, textBoxOperatorName, textBoxOperatorCountry, textBoxGridSquare, textBoxITUZone, textBoxCQZone,
            textBoxPowerLevel, textBoxContestID, textBoxADIFFOLDER, textBoxRIGNAME_OVERRIDE, textBoxHAMLIB_SERVERIP, textBoxHAMLIB_SERVER_PORT,
            textBoxHAMLIBPOLLInterval, textBoxUDPPort, textBoxXMLPort, textBoxADIFforwarderPort, textBoxXMLforwarderPort,
            textBoxHAMClusterHostPort, textBoxHAMClusterUSERNAME, textBox11mClusterHostPort, textBox11mClusterUSERNAME,
            textBoxQRZUserName, textBoxQRZPassword, textBoxQrzApiKey, textBoxEQSLUSERNAME, textBoxEQSLPASSWORD, textBoxCloudApiKey,
            textBoxDefaultSrd;
        private CheckBox checkBoxRigControlEnabled, checkBoxDualVFOLock, checkBoxLOGCATPOWER, checkBoxSMETER, checkBoxPOWERMETER,
            checkBoxMonitorPTT, checkBoxADIFserverEnable, checkBoxXMLserverEnable, checkBoxADIFforwarderEnable, checkBoxXMLforwarderEnable,
            checkBoxEnableQrzCallsignLookup, checkBoxQZRLOGFIRSTNAMEONLY, checkBoxEnableQrzAutoUpload, checkBoxEnableEQSLAutoUpload,
            checkBoxCLOUD_AUTO_SYNC, checkBoxDarkMode, checkBoxSHOWCLOCK1, checkBoxSHOWCLOCK2, checkBoxMyLogHistory, checkBoxSuperCheckPartial,
            checkBoxHideDiscord, checkBoxHideFB, checkBoxHideWhatsAPP, checkBoxHideTelegram, checkBoxHideEarth, checkBoxHideLIGHTNING,
            checkBoxHidePSK, checkBoxStartSrdAuto, checkBoxAutoChangeSdrFreq, checkBoxAutoMute, checkBoxAutoMuteMode2;
        private LinkLabel linkLabel1, linkLabel2, linkLabel3, linkLabel4, linkLabel5, linkLabel6, linkLabel7, linkLabel8, linkLabel9, linkLabel10,
            linkLabel11, linkLabel12, linkLabel13, linkLabel14, linkLabel15, linkLabel16, linkLabel17, linkLabel18, linkLabel19, linkLabel20, linkLabel21;

        /// <summary>
        /// Builds the dialog: one tab page per subject, each a top-down flow of labelled rows.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            tabControl1 = new TabControl { Dock = DockStyle.Fill };

            var station = Page("Station");
            textBoxCallsign = Box(station, "Callsign");
            textBoxOperatorName = Box(station, "Operator name");
            textBoxOperatorCountry = Box(station, "Country");
            textBoxGridSquare = Box(station, "Grid square", linkLabel4 = Link("Look up", linkLabel4_LinkClicked));
            textBoxITUZone = Box(station, "ITU zone", linkLabel2 = Link("Map", linkLabel2_LinkClicked_1));
            textBoxCQZone = Box(station, "CQ zone", linkLabel3 = Link("Map", linkLabel3_LinkClicked));
            textBoxPowerLevel = Box(station, "Power", linkLabel6 = Link("?", linkLabel6_LinkClicked_3));
            textBoxPowerLevel.TextChanged += textBoxPowerLevel_TextChanged;
            textBoxContestID = Box(station, "Contest ID", linkLabel8 = Link("?", linkLabel8_LinkClicked_1));
            comboBox1 = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
            comboBox1.SelectedIndexChanged += comboBox1_SelectedIndexChanged;
            Row(station, "Log book", comboBox1, button4 = NewButton("New log book", button4_Click));
            textBoxADIFFOLDER = Box(station, "ADIF folder", linkLabel13 = Link("Browse", linkLabel13_LinkClicked_2));

            var rig = Page("Rig control");
            checkBoxRigControlEnabled = Check(rig, "Rig control enabled");
            checkBoxRigControlEnabled.CheckedChanged += checkBoxRigControlEnabled_CheckedChanged;
            var rigs = Group(rig, groupBox2 = new GroupBox(), "Rig interface", 150);
            groupBox2.Enter += groupBox2_Enter;
            radioButtonORIG1 = Radio(rigs, "OmniRig rig 1", null, radioButtonORIG1_CheckedChanged);
            radioButtonORIG2 = Radio(rigs, "OmniRig rig 2", null, radioButtonORIG2_CheckedChanged);
            radioButtonFLRIG = Radio(rigs, "FLRig", null, radioButtonFLRIG_CheckedChanged);
            radioButtonHAMLIB = Radio(rigs, "HamLib", null, radioButtonHAMLIB_CheckedChanged);
            radioButtonTCI = Radio(rigs, "TCI", null, null);
            var server = Group(rig, groupBox25 = new GroupBox(), "HamLib / TCI server", 100);
            textBoxHAMLIB_SERVERIP = Box(server, "Server IP");
            textBoxHAMLIB_SERVER_PORT = Box(server, "Server port");
            textBoxHAMLIBPOLLInterval = Box(server, "Poll interval (ms)");
            comboBoxRigs = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
            comboBoxRigs.SelectedIndexChanged += comboBoxRigs_SelectedIndexChanged;
            comboBoxRigs.SelectedValueChanged += comboBoxRigs_SelectedValueChanged;
            Row(rig, "Rig", comboBoxRigs, linkLabel10 = Link("Get OmniRig", linkLabel10_LinkClicked_2), linkLabel11 = Link("Start OmniRig", linkLabel11_LinkClicked_2));
            textBoxRIGNAME_OVERRIDE = Box(rig, "Rig name override");
            Row(rig, null, checkBoxDualVFOLock = Check(null, "Dual VFO lock"), linkLabel7 = Link("?", linkLabel7_LinkClicked_1));
            checkBoxLOGCATPOWER = Check(rig, "Log CAT power");
            Row(rig, null, checkBoxSMETER = Check(null, "S meter"), checkBoxPOWERMETER = Check(null, "Power meter"), linkLabel16 = Link("?", linkLabel16_LinkClicked_1));
            checkBoxMonitorPTT = Check(rig, "Monitor PTT");
            checkBoxMonitorPTT.CheckedChanged += checkBoxMonitorPTT_CheckedChanged;

            var servers = Page("Servers");
            textBoxUDPPort = Box(servers, "ADIF UDP server port", checkBoxADIFserverEnable = Check(null, "Enabled"), linkLabel12 = Link("?", linkLabel12_LinkClicked_1));
            textBoxXMLPort = Box(servers, "XML UDP server port", checkBoxXMLserverEnable = Check(null, "Enabled"), linkLabel17 = Link("?", linkLabel17_LinkClicked));
            textBoxADIFforwarderPort = Box(servers, "ADIF forwarder port", checkBoxADIFforwarderEnable = Check(null, "Enabled"), linkLabel18 = Link("?", linkLabel18_LinkClicked));
            textBoxXMLforwarderPort = Box(servers, "XML forwarder port", checkBoxXMLforwarderEnable = Check(null, "Enabled"), linkLabel19 = Link("?", linkLabel19_LinkClicked));

            var cluster = Page("Cluster");
            textBoxHAMClusterHostPort = Box(cluster, "HAM cluster host:port", linkLabel20 = Link("Web cluster", linkLabel20_LinkClicked));
            textBoxHAMClusterUSERNAME = Box(cluster, "HAM cluster username");
            textBox11mClusterHostPort = Box(cluster, "11m cluster host:port");
            textBox11mClusterUSERNAME = Box(cluster, "11m cluster username");

            var online = Page("QRZ / eQSL / Cloud");
            textBoxQRZUserName = Box(online, "QRZ username", linkLabel5 = Link("?", linkLabel5_LinkClicked_2));
            textBoxQRZPassword = Box(online, "QRZ password");
            textBoxQRZPassword.PasswordChar = '*';
            textBoxQRZPassword.MouseEnter += textBoxQRZPassword_MouseEnter;
            textBoxQRZPassword.MouseLeave += textBoxQRZPassword_MouseLeave;
            checkBoxEnableQrzCallsignLookup = Check(online, "QRZ callsign lookup");
            checkBoxQZRLOGFIRSTNAMEONLY = Check(online, "Log first name only");
            textBoxQrzApiKey = Box(online, "QRZ logbook API key", linkLabel9 = Link("?", linkLabel9_LinkClicked));
            textBoxQrzApiKey.PasswordChar = '*';
            textBoxQrzApiKey.MouseEnter += textBoxQrzApiKey_MouseEnter;
            textBoxQrzApiKey.MouseLeave += textBoxQrzApiKey_MouseLeave;
            checkBoxEnableQrzAutoUpload = Check(online, "QRZ auto upload");
            textBoxEQSLUSERNAME = Box(online, "eQSL username");
            textBoxEQSLPASSWORD = Box(online, "eQSL password");
            textBoxEQSLPASSWORD.PasswordChar = '*';
            checkBoxEnableEQSLAutoUpload = Check(online, "eQSL auto upload");
            textBoxCloudApiKey = Box(online, "Cloud API key", linkLabel15 = Link("?", linkLabel15_LinkClicked_1));
            textBoxCloudApiKey.PasswordChar = '*';
            textBoxCloudApiKey.MouseEnter += textBoxCloudApiKey_MouseEnter;
            textBoxCloudApiKey.MouseLeave += textBoxCloudApiKey_MouseLeave;
            checkBoxCLOUD_AUTO_SYNC = Check(online, "Cloud auto sync");

            var display = Page("Visual Effects");
            checkBoxDarkMode = Check(display, "Dark mode");
            Row(display, null, checkBoxSHOWCLOCK1 = Check(null, "Show clock 1"), checkBoxSHOWCLOCK2 = Check(null, "Show clock 2"));
            Row(display, null, checkBoxMyLogHistory = Check(null, "My log history"), checkBoxSuperCheckPartial = Check(null, "Super check partial"));
            Row(display, "Hide tabs", checkBoxHideDiscord = Check(null, "Discord"), checkBoxHideFB = Check(null, "Facebook"),
                checkBoxHideWhatsAPP = Check(null, "WhatsApp"), checkBoxHideTelegram = Check(null, "Telegram"));
            Row(display, "", checkBoxHideEarth = Check(null, "Earth"), checkBoxHideLIGHTNING = Check(null, "Lightning"), checkBoxHidePSK = Check(null, "PSK"));
            var tabs = Group(display, groupBox13 = new GroupBox(), "Tab after logging", 45);
            groupBox13.Enter += groupBox13_Enter;
            tabs.FlowDirection = FlowDirection.LeftToRight;
            radioButtonNONE = Radio(tabs, "None", "-1", null);
            radioButtonQRZ = Radio(tabs, "QRZ", "0", null);
            radioButtonMAP = Radio(tabs, "Map", "3", null);
            radioButtonLOG = Radio(tabs, "Log", "2", null);
            textBoxDefaultSrd = Box(display, "Web SDR", linkLabel1 = Link("Reset", linkLabel1_LinkClicked_1), linkLabel14 = Link("websdr.org", linkLabel14_LinkClicked_2));
            Row(display, null, checkBoxStartSrdAuto = Check(null, "Start SDR"), checkBoxAutoChangeSdrFreq = Check(null, "Follow frequency"),
                checkBoxAutoMute = Check(null, "Auto mute"), checkBoxAutoMuteMode2 = Check(null, "Mute browser"));
            Row(display, "Sound source", comboBoxSOUNDSource = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 250 });
            Row(display, "Sound transmit", comboBoxSOUNDTransmit = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 250 });
            Row(display, "Spectrum source", comboBoxAudioSPECTRUMSource = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 250 });
            Row(display, null, linkLabel21 = Link("", linkLabel21_LinkClicked));

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { button2 = NewButton("Save", button2_Click), button1 = NewButton("Cancel", button1_Click_1),
                button3 = NewButton("Save and restart", button3_Click) });

            Controls.Add(tabControl1);
            Controls.Add(buttons);
            AcceptButton = button2;
            CancelButton = button1;
            ClientSize = new Size(720, 520);
            StartPosition = FormStartPosition.CenterParent;
            Text = "Settings";
        }

        /// <summary>
        /// Each page holds one scrolling top-down flow, and rows appear in the order they are
        /// added.
        /// </summary>
        private FlowLayoutPanel Page(string title)
        {
            var flow = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoScroll = true };
            var page = new TabPage(title);
            page.Controls.Add(flow);
            tabControl1.TabPages.Add(page);
            return flow;
        }

        /// <summary>
        /// The box has a fixed size of 560 by height and its flow does not scroll, so height must
        /// fit the contents. Each group is its own container, so its radio buttons are exclusive
        /// only among themselves.
        /// </summary>
        private FlowLayoutPanel Group(Control parent, GroupBox box, string title, int height)
        {
            var flow = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            box.Text = title;
            box.Size = new Size(560, height);
            box.Controls.Add(flow);
            parent.Controls.Add(box);
            return flow;
        }

        /// <summary>
        /// A null caption adds no label. An empty caption adds a blank label 150 wide, so its
        /// controls line up with captioned rows. WrapContents false keeps the row on one line.
        /// </summary>
        private void Row(Control parent, string caption, params Control[] controls)
        {
            var row = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = Padding.Empty };
            if (caption != null)
                row.Controls.Add(new Label { Text = caption, Width = 150, TextAlign = ContentAlignment.MiddleLeft });
            row.Controls.AddRange(controls);
            parent.Controls.Add(row);
        }

        /// <summary>
        /// The text box comes first in the row, followed by any extra controls.
        /// </summary>
        private TextBox Box(Control parent, string caption, params Control[] extra)
        {
            var box = new TextBox { Width = 250 };
            Row(parent, caption, new Control[] { box }.Concat(extra).ToArray());
            return box;
        }

        /// <summary>
        /// With a null parent the box is left unplaced, for the caller to put into a Row.
        /// </summary>
        private CheckBox Check(Control parent, string text)
        {
            var box = new CheckBox { Text = text, AutoSize = true };
            parent?.Controls.Add(box);
            return box;
        }

        /// <summary>
        /// The tag is kept as a string and compared with the stored tab_for_go value in
        /// Settings_Load. Buttons read there need a non-null tag, or ToString throws.
        /// </summary>
        private RadioButton Radio(Control parent, string text, string tag, EventHandler changed)
        {
            var button = new RadioButton { Text = text, Tag = tag, AutoSize = true };
            if (changed != null)
                button.CheckedChanged += changed;
            parent.Controls.Add(button);
            return button;
        }

        private LinkLabel Link(string text, LinkLabelLinkClickedEventHandler clicked)
        {
            var link = new LinkLabel { Text = text, AutoSize = true, Margin = new Padding(3, 6, 3, 0) };
            link.LinkClicked += clicked;
            return link;
        }

        private Button NewButton(string text, EventHandler clicked)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += clicked;
            return button;
        }
    }
}
