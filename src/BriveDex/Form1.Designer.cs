namespace BriveDex
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            menuStrip1 = new MenuStrip();
            panel8 = new Panel();
            splitContainer1 = new SplitContainer();
            label31 = new Label();
            treeView1 = new TreeView();
            panelEntry = new Panel();
            groupBox1 = new GroupBox();
            panelStatus = new Panel();
            dataGridView1 = new DataGridView();
            splitContainer2 = new SplitContainer();
            richTextBoxNotePad = new RichTextBox();
            richTextBox1 = new RichTextBox();
            flowLayoutPanelTABS = new FlowLayoutPanel();
            tabControl = new TabControl();
            tabPageQRZ = new TabPage();
            tabPageCloud = new TabPage();
            tabPage5 = new TabPage();
            dataGridView2 = new DataGridView();
            tabPageMaps = new TabPage();
            splitContainerMAPS = new SplitContainer();
            checkBoxAutoMapLastContact = new CheckBox();
            groupBox4 = new GroupBox();
            radioButtonALL = new RadioButton();
            radioButtonRecent = new RadioButton();
            button7 = new Button();
            tabPageTelnet = new TabPage();
            listViewTelnet = new ListView();
            splitContainerCluster = new SplitContainer();
            richTextBox2 = new RichTextBox();
            richTextBox3 = new RichTextBox();
            tabPageSDR = new TabPage();
            flowLayoutPanelSDR = new FlowLayoutPanel();
            panelSDRBrowser = new Panel();
            tabPageSSTV = new TabPage();
            flowLayoutPanel1 = new FlowLayoutPanel();
            tabPageComputerVoice = new TabPage();
            comboBoxSPEECH_VOICES = new ComboBox();
            radioRUN = new RadioButton();
            radioButtonSpeechOff = new RadioButton();
            tabPageEARTH = new TabPage();
            tabPageLIGHTNING = new TabPage();
            tabPagePSKReporter = new TabPage();
            tabPageFaceBook = new TabPage();
            tabPageWhatsApp = new TabPage();
            tabPageDiscord = new TabPage();
            tabPageTelegram = new TabPage();
            contextMenuStripLog = new ContextMenuStrip(components);
            contextMenuStripSearch = new ContextMenuStrip(components);
            contextMenuStripContest = new ContextMenuStrip(components);
            contextMenuStripSSTV = new ContextMenuStrip(components);
            contextMenuStripTray = new ContextMenuStrip(components);
            toolTip1 = new ToolTip(components);
            notifyIcon1 = new NotifyIcon(components);
            timerHeartBeat = new System.Windows.Forms.Timer(components);
            timerXMLCluster = new System.Windows.Forms.Timer(components);
            timerReportToCloud = new System.Windows.Forms.Timer(components);
            timerPTTDownMonitor = new System.Windows.Forms.Timer(components);
            timerSSTV = new System.Windows.Forms.Timer(components);
            timer3 = new System.Windows.Forms.Timer(components);
            timerRadioMonitor = new System.Windows.Forms.Timer(components);
            ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)dataGridView2).BeginInit();
            SuspendLayout();
            // 
            // menuStrip1: File
            // 
            settingsToolStripMenuItem = new ToolStripMenuItem("Settings", null, settingsToolStripMenuItem_Click);
            profileToolStripMenuItem = new ToolStripMenuItem("Profiles");
            toggleDarkModeToolStripMenuItem = new ToolStripMenuItem("Toggle Dark Mode", null, toggleDarkModeToolStripMenuItem_Click);
            openDatabaseLocationToolStripMenuItem = new ToolStripMenuItem("Open Database Location", null, openDatabaseLocationToolStripMenuItem_Click_1);
            openLogFolderToolStripMenuItem = new ToolStripMenuItem("Open Log Folder", null, openLogFolderToolStripMenuItem_Click);
            enableDebugLoggingToolStripMenuItem = new ToolStripMenuItem("Enable Debug Logging", null, enableDebugLoggingToolStripMenuItem_Click);
            checkForUpdatesToolStripMenuItem1 = new ToolStripMenuItem("Check for Updates", null, checkForUpdatesToolStripMenuItem1_Click);
            restartToolStripMenuItem = new ToolStripMenuItem("Restart", null, restartToolStripMenuItem_Click_2);
            restartToolStripMenuItem.Click += restartToolStripMenuItem_Click;
            exitToolStripMenuItem2 = new ToolStripMenuItem("Close", null, exitToolStripMenuItem_Click);
            exitToolStripMenuItem = new ToolStripMenuItem("Exit", null, exitToolStripMenuItem_Click_1);
            fileToolStripMenuItem = new ToolStripMenuItem("File");
            fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { settingsToolStripMenuItem, profileToolStripMenuItem, toggleDarkModeToolStripMenuItem, new ToolStripSeparator(), openDatabaseLocationToolStripMenuItem, openLogFolderToolStripMenuItem, enableDebugLoggingToolStripMenuItem, checkForUpdatesToolStripMenuItem1, new ToolStripSeparator(), restartToolStripMenuItem, exitToolStripMenuItem2, exitToolStripMenuItem });
            // 
            // menuStrip1: Logs
            // 
            importADIFFIleToolStripMenuItem = new ToolStripMenuItem("ADIF File...", null, importADIFFIleToolStripMenuItem_Click);
            pullFromCloudToolStripMenuItem = new ToolStripMenuItem("Pull from Cloud (whole log)", null, pullFromCloudToolStripMenuItem_Click);
            pullFromCloudlast10DaysToolStripMenuItem = new ToolStripMenuItem("Pull from Cloud (last 10 days)", null, pullFromCloudlast10DaysToolStripMenuItem_Click);
            pullFromCloudlast30DaysToolStripMenuItem = new ToolStripMenuItem("Pull from Cloud (last 30 days)", null, pullFromCloudlast30DaysToolStripMenuItem_Click);
            pullFromCloudlast90DaysToolStripMenuItem = new ToolStripMenuItem("Pull from Cloud (last 90 days)", null, pullFromCloudlast90DaysToolStripMenuItem_Click);
            ImportToolStripMenuItem = new ToolStripMenuItem("Import", null, ImportToolStripMenuItem_Click);
            ImportToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { importADIFFIleToolStripMenuItem, pullFromCloudToolStripMenuItem, pullFromCloudlast10DaysToolStripMenuItem, pullFromCloudlast30DaysToolStripMenuItem, pullFromCloudlast90DaysToolStripMenuItem });
            allColumnsToolStripMenuItem = new ToolStripMenuItem("All Columns", null, allColumnsToolStripMenuItem_Click);
            justCallAndTimecsvToolStripMenuItem = new ToolStripMenuItem("Just Call and Time", null, justCallAndTimecsvToolStripMenuItem_Click);
            GeneralLogcsvToolStripMenuItem = new ToolStripMenuItem("General Log (.csv)", null, GeneralLogcsvToolStripMenuItem_Click);
            GeneralLogcsvToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { allColumnsToolStripMenuItem, justCallAndTimecsvToolStripMenuItem });
            GeneralLogxlsToolStripMenuItem = new ToolStripMenuItem("General Log (.adi)", null, GeneralLogxlsToolStripMenuItem_Click);
            generalNonAmateruLogcsvToolStripMenuItem = new ToolStripMenuItem("General Non-Amateur Log (.csv)", null, generalNonAmateruLogcsvToolStripMenuItem_Click);
            generalNonAmateurLogadifToolStripMenuItem = new ToolStripMenuItem("General Non-Amateur Log (.adif)", null, generalNonAmateurLogadifToolStripMenuItem_Click);
            exportToolStripMenuItem = new ToolStripMenuItem("Export");
            exportToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { GeneralLogxlsToolStripMenuItem, GeneralLogcsvToolStripMenuItem, generalNonAmateruLogcsvToolStripMenuItem, generalNonAmateurLogadifToolStripMenuItem });
            fillMissingNameAndLocationToolStripMenuItem = new ToolStripMenuItem("Fill Missing Name and Location (all)", null, fillMissingNameAndLocationToolStripMenuItem_Click);
            fillMissingToolStripMenuItem = new ToolStripMenuItem("Fill Missing Name and Location (last 10 days)", null, fillMissingToolStripMenuItem_Click);
            startLogListnerreceivesLogsFromWSJTXToolStripMenuItem = new ToolStripMenuItem("Start Log Listener (receives logs from WSJT-X)", null, startLogListnerreceivesLogsFromWSJTXToolStripMenuItem_Click);
            logsToolStripMenuItem = new ToolStripMenuItem("Logs");
            logsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { ImportToolStripMenuItem, exportToolStripMenuItem, new ToolStripSeparator(), fillMissingNameAndLocationToolStripMenuItem, fillMissingToolStripMenuItem, startLogListnerreceivesLogsFromWSJTXToolStripMenuItem });
            // 
            // menuStrip1: Rig
            // 
            toggleRigControlItsOnToolStripMenuItem = new ToolStripMenuItem("Rig Control is OFF", null, toggleRigControlItsOnToolStripMenuItem_Click);
            forceStopToolStripMenuItem = new ToolStripMenuItem("Force Stop OmniRig", null, forceStopToolStripMenuItem_Click);
            modeRunningToolStripMenuItem = new ToolStripMenuItem("Mode: Search && Pounce (calling into stations)", null, modeRunningToolStripMenuItem_Click);
            presetsToolStripMenuItem = new ToolStripMenuItem("SSTV Presets");
            testToolStripMenuItem = new ToolStripMenuItem("PTT Status (TX/RX)", null, testToolStripMenuItem_Click);
            testToolStripMenuItem2 = new ToolStripMenuItem("Test", null, testToolStripMenuItem_Click_2);
            testToolStripMenuItem2.DropDownItems.Add(testToolStripMenuItem);
            rigToolStripMenuItem = new ToolStripMenuItem("Rig");
            rigToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { toggleRigControlItsOnToolStripMenuItem, forceStopToolStripMenuItem, modeRunningToolStripMenuItem, presetsToolStripMenuItem, testToolStripMenuItem2 });
            // 
            // menuStrip1: Cloud
            // 
            connectWithOthersviaCloudToolStripMenuItem = new ToolStripMenuItem("Connect with Others (via Cloud)", null, connectWithOthersviaCloudToolStripMenuItem_Click);
            whoSpottedMeToolStripMenuItem = new ToolStripMenuItem("Who Spotted Me", null, whoSpottedMeToolStripMenuItem_Click);
            cloudToolStripMenuItem = new ToolStripMenuItem("Cloud");
            cloudToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { connectWithOthersviaCloudToolStripMenuItem, whoSpottedMeToolStripMenuItem });
            // 
            // menuStrip1: Tools
            // 
            mMSSTVToolStripMenuItem = new ToolStripMenuItem("MMSSTV", null, mMSSTVToolStripMenuItem_Click);
            toolStripMenuItem1 = new ToolStripMenuItem("WSJT-X", null, toolStripMenuItem1_Click);
            varAVToolStripMenuItem = new ToolStripMenuItem("VarAC", null, varAVToolStripMenuItem_Click);
            rMNoiseAINoiseRemovalToolStripMenuItem = new ToolStripMenuItem("RM Noise (AI Noise Removal)", null, rMNoiseAINoiseRemovalToolStripMenuItem_Click);
            adifMasterToolStripMenuItem = new ToolStripMenuItem("ADIF Master", null, adifMasterToolStripMenuItem_Click);
            helpToolStripMenuItem = new ToolStripMenuItem("Help", null, helpToolStripMenuItem_Click);
            launchAppToolStripMenuItem = new ToolStripMenuItem("Launch App", null, launchAppToolStripMenuItem_Click);
            launchAppToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { mMSSTVToolStripMenuItem, toolStripMenuItem1, varAVToolStripMenuItem, rMNoiseAINoiseRemovalToolStripMenuItem, adifMasterToolStripMenuItem, new ToolStripSeparator(), helpToolStripMenuItem });
            stationsWorkedToolStripMenuItem = new ToolStripMenuItem("Map: Stations Worked", null, stationsWorkedToolStripMenuItem_Click);
            stationSearchedToolStripMenuItem = new ToolStripMenuItem("Map: Station Searched", null, stationSearchedToolStripMenuItem_Click);
            digitalClockToolStripMenuItem = new ToolStripMenuItem("Digital Clock", null, digitalClockToolStripMenuItem_Click);
            sSTVFormToolStripMenuItem = new ToolStripMenuItem("SSTV Spectrum", null, sSTVFormToolStripMenuItem_Click);
            waveFormToolStripMenuItem = new ToolStripMenuItem("Audio Waveform", null, waveFormToolStripMenuItem_Click);
            popupLogoToolStripMenuItem = new ToolStripMenuItem("Callsign Display", null, popupLogoToolStripMenuItem_Click);
            serverModeToolStripMenuItem = new ToolStripMenuItem("Gateway Server Mode", null, serverModeToolStripMenuItem_Click);
            testToolStripMenuItem3 = new ToolStripMenuItem("Send Test Contact to the ADIF Listener", null, testToolStripMenuItem_Click_3);
            testToolStripMenuItem1 = new ToolStripMenuItem("Test", null, testToolStripMenuItem_Click_1);
            testToolStripMenuItem1.DropDownItems.Add(testToolStripMenuItem3);
            toolsToolStripMenuItem = new ToolStripMenuItem("Tools");
            toolsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { launchAppToolStripMenuItem, new ToolStripSeparator(), stationsWorkedToolStripMenuItem, stationSearchedToolStripMenuItem, digitalClockToolStripMenuItem, sSTVFormToolStripMenuItem, waveFormToolStripMenuItem, popupLogoToolStripMenuItem, serverModeToolStripMenuItem, new ToolStripSeparator(), testToolStripMenuItem1 });
            // 
            // menuStrip1: Help
            // 
            helpToolStripMenuItem1 = new ToolStripMenuItem("Online Help", null, helpToolStripMenuItem1_Click);
            yTToolStripMenuItem = new ToolStripMenuItem("YouTube", null, yTToolStripMenuItem_Click);
            discordToolStripMenuItem = new ToolStripMenuItem("Discord", null, discordToolStripMenuItem_Click);
            reviewsToolStripMenuItem = new ToolStripMenuItem("Reviews", null, reviewsToolStripMenuItem_Click);
            donateToolStripMenuItem = new ToolStripMenuItem("Donate", null, donateToolStripMenuItem_Click);
            payPalMeToolStripMenuItem = new ToolStripMenuItem("PayPal.Me", null, payPalMeToolStripMenuItem_Click);
            payPalDonationhasFeeToolStripMenuItem = new ToolStripMenuItem("PayPal Donation (has fee)", null, payPalDonationhasFeeToolStripMenuItem_Click);
            buyMeACoffeeToolStripMenuItem = new ToolStripMenuItem("Buy Me a Coffee", null, buyMeACoffeeToolStripMenuItem_Click);
            whyShouldIdToolStripMenuItem = new ToolStripMenuItem("Why Should I Donate?", null, whyShouldIdToolStripMenuItem_Click);
            supportToolStripMenuItem = new ToolStripMenuItem("Support", null, supportToolStripMenuItem_Click);
            supportToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { donateToolStripMenuItem, payPalMeToolStripMenuItem, payPalDonationhasFeeToolStripMenuItem, buyMeACoffeeToolStripMenuItem, whyShouldIdToolStripMenuItem });
            creditsToolStripMenuItem = new ToolStripMenuItem("Credits", null, creditsToolStripMenuItem_Click);
            supportToolStripMenuItem1 = new ToolStripMenuItem("Help", null, supportToolStripMenuItem1_Click);
            supportToolStripMenuItem1.DropDownItems.AddRange(new ToolStripItem[] { helpToolStripMenuItem1, yTToolStripMenuItem, discordToolStripMenuItem, reviewsToolStripMenuItem, supportToolStripMenuItem, creditsToolStripMenuItem });
            stationMasterToolStripMenuItem = new ToolStripMenuItem("Station Master");
            menuStrip1.Items.AddRange(new ToolStripItem[] { fileToolStripMenuItem, logsToolStripMenuItem, rigToolStripMenuItem, cloudToolStripMenuItem, toolsToolStripMenuItem, supportToolStripMenuItem1, stationMasterToolStripMenuItem });
            // 
            // context menus
            // 
            editToolStripMenuItem = new ToolStripMenuItem("Edit", null, editToolStripMenuItem_Click);
            DeleteToolStripMenuItem = new ToolStripMenuItem("Delete", null, DeleteToolStripMenuItem_Click);
            sendToQrzToolStripMenuItem = new ToolStripMenuItem("Send to QRZ", null, sendToQrzToolStripMenuItem_Click);
            sendToEQSLToolStripMenuItem = new ToolStripMenuItem("Send to eQSL", null, sendToEQSLToolStripMenuItem_Click);
            sendToCloudToolStripMenuItem = new ToolStripMenuItem("Send to Cloud", null, sendToCloudToolStripMenuItem_Click);
            displaToolStripMenuItem = new ToolStripMenuItem("Display on Stations Worked Map", null, displaToolStripMenuItem_Click);
            addMissingNameAndLocationDataToolStripMenuItem = new ToolStripMenuItem("Add Missing Name and Location Data", null, addMissingNameAndLocationDataToolStripMenuItem_Click);
            viewOperatorsQRZPageToolStripMenuItem = new ToolStripMenuItem("View Operator's QRZ Page", null, viewOperatorsQRZPageToolStripMenuItem_Click);
            googleSearchThisOperatorToolStripMenuItem = new ToolStripMenuItem("Google Search this Operator", null, googleSearchThisOperatorToolStripMenuItem_Click);
            contextMenuStripLog.Items.AddRange(new ToolStripItem[] { editToolStripMenuItem, DeleteToolStripMenuItem, new ToolStripSeparator(), sendToQrzToolStripMenuItem, sendToEQSLToolStripMenuItem, sendToCloudToolStripMenuItem, new ToolStripSeparator(), displaToolStripMenuItem, addMissingNameAndLocationDataToolStripMenuItem, viewOperatorsQRZPageToolStripMenuItem, googleSearchThisOperatorToolStripMenuItem });
            toolStripMenuItem6 = new ToolStripMenuItem("Edit", null, toolStripMenuItem6_Click);
            toolStripMenuItem2 = new ToolStripMenuItem("Delete", null, toolStripMenuItem2_Click);
            contextMenuStripSearch.Items.AddRange(new ToolStripItem[] { toolStripMenuItem6, toolStripMenuItem2 });
            serialNumberToolStripMenuItem = new ToolStripMenuItem("Serial Number", null, serialNumberToolStripMenuItem_Click);
            iTUZoneToolStripMenuItem = new ToolStripMenuItem("ITU Zone", null, iTUZoneToolStripMenuItem_Click);
            cQZoneToolStripMenuItem = new ToolStripMenuItem("CQ Zone", null, cQZoneToolStripMenuItem_Click);
            otherFixedValueToolStripMenuItem = new ToolStripMenuItem("Other (fixed value)", null, otherFixedValueToolStripMenuItem_Click);
            contextMenuStripContest.Items.AddRange(new ToolStripItem[] { serialNumberToolStripMenuItem, iTUZoneToolStripMenuItem, cQZoneToolStripMenuItem, otherFixedValueToolStripMenuItem });
            sentToCloudSSTVFeedToolStripMenuItem = new ToolStripMenuItem("Post Selected Images to the Cloud SSTV Feed", null, sentToCloudSSTVFeedToolStripMenuItem_Click);
            deleteSelectedImagesToolStripMenuItem = new ToolStripMenuItem("Delete Selected Images", null, deleteSelectedImagesToolStripMenuItem_Click);
            contextMenuStripSSTV.Items.AddRange(new ToolStripItem[] { sentToCloudSSTVFeedToolStripMenuItem, deleteSelectedImagesToolStripMenuItem });
            exitToolStripMenuItem1 = new ToolStripMenuItem("Exit", null, exitToolStripMenuItem1_Click_1);
            exitStationMasterToolStripMenuItem = new ToolStripMenuItem("Exit Station Master", null, exitStationMasterToolStripMenuItem_Click);
            contextMenuStripTray.Items.AddRange(new ToolStripItem[] { exitToolStripMenuItem1, exitStationMasterToolStripMenuItem });
            // 
            // panel8
            // 
            panel8.Dock = DockStyle.Top;
            panel8.Height = 2;
            panel8.Visible = false;
            // 
            // groupBox1 (contact entry)
            // 
            groupBox1.Dock = DockStyle.Fill;
            groupBox1.Text = "Contact";
            groupBox1.Enter += groupBox1_Enter;
            groupBox1.Controls.Add(NewCaption("Callsign", 8, 16));
            textBoxCalLSign = new TextBox { Location = new Point(8, 32), Width = 130, Font = new Font("Segoe UI", 12F, FontStyle.Bold) };
            textBoxCalLSign.Click += textBoxCalLSign_Click;
            textBoxCalLSign.KeyUp += textBoxCalLSign_KeyUp;
            textBoxCalLSign.TextChanged += textBoxCalLSign_TextChanged;
            groupBox1.Controls.Add(NewCaption("Freq (kHz)", 145, 16));
            textBoxFreq = new TextBox { Location = new Point(145, 36), Width = 90 };
            textBoxFreq.KeyUp += textBoxFreq_KeyUp;
            textBoxFreq.Leave += textBoxFreq_Leave;
            textBoxFreq.TextChanged += textBoxFreq_TextChanged;
            groupBox1.Controls.Add(NewCaption("Mode", 242, 16));
            comboBoxMODE = new ComboBox { Location = new Point(242, 36), Width = 100, DropDownStyle = ComboBoxStyle.DropDownList };
            groupBox1.Controls.Add(NewCaption("Sent", 349, 16));
            textBoxSntReport = new TextBox { Location = new Point(349, 36), Width = 40, Text = "59" };
            groupBox1.Controls.Add(NewCaption("Rcvd", 396, 16));
            textBoxRcvReport = new TextBox { Location = new Point(396, 36), Width = 40, Text = "59" };
            textBoxRcvReport.TextChanged += textBoxRcvReport_TextChanged;
            textBoxName = new TextBox { Location = new Point(443, 36), Width = 130, Text = "name", ForeColor = Color.LightGray };
            textBoxName.Enter += textBoxName_Enter;
            textBoxName.Leave += textBoxName_Leave;
            textBoxName.TextChanged += textBoxName_TextChanged;
            textBoxLOCATOR = new TextBox { Location = new Point(580, 36), Width = 70, Text = "locator" };
            textBoxLOCATOR.Click += textBoxLOCATOR_Click;
            textBoxLOCATOR.TextChanged += textBoxLOCATOR_TextChanged;
            groupBox1.Controls.Add(NewCaption("DXCC", 657, 16));
            comboBoxDCXX = new ComboBox { Location = new Point(657, 36), Width = 170 };
            groupBox1.Controls.Add(NewCaption("Start (UTC)", 510, 62));
            dateTimeStartTime = new DateTimePicker { Location = new Point(510, 78), Width = 150, Format = DateTimePickerFormat.Custom, CustomFormat = "dd/MM/yyyy HH:mm:ss" };
            dateTimeStartTime.KeyDown += dateTimeStartTime_KeyDown;
            checkBoxLockTime = new CheckBox { Name = "checkBoxLockTime", Location = new Point(665, 80), AutoSize = true, Text = "Lock" };
            checkBoxLockTime.CheckedChanged += checkBoxLockTime_CheckedChanged;
            checkBoxLockTime.MouseHover += checkBoxLockTime_MouseHover;
            textBoxComments = new TextBox { Location = new Point(8, 78), Width = 330, Text = "comments", ForeColor = Color.LightGray };
            textBoxComments.Enter += textBoxComments_Enter;
            textBoxComments.Leave += textBoxComments_Leave;
            textBoxComments.TextChanged += textBoxComments_TextChanged;
            groupBox1.Controls.Add(NewCaption("Exch. sent", 345, 62));
            labelQSOCounter = new Label { Location = new Point(345, 81), AutoSize = true, Text = "001", Font = new Font("Segoe UI", 9F, FontStyle.Bold), ContextMenuStrip = contextMenuStripContest };
            labelQSOCounter.MouseHover += labelQSOCounter_MouseHover;
            textBoxContentSENT = new TextBox { Location = new Point(345, 78), Width = 75, Visible = false, ContextMenuStrip = contextMenuStripContest };
            textBoxContentSENT.MouseHover += textBoxContentSENT_MouseHover;
            groupBox1.Controls.Add(NewCaption("Exch. rcvd", 428, 62));
            textBoxContentRecieved = new TextBox { Location = new Point(428, 78), Width = 75 };
            textBoxContentRecieved.MouseHover += textBoxContentRecieved_MouseHover;
            buttonLog = new Button { Location = new Point(8, 110), Size = new Size(80, 27), Text = "LOG" };
            buttonLog.Click += button1_Click;
            buttonSpot = new Button { Location = new Point(93, 110), Size = new Size(70, 27), Text = "SPOT" };
            buttonSpot.Click += button3_Click;
            button4 = new Button { Location = new Point(168, 110), Size = new Size(85, 27), Text = "SEARCH SM" };
            button4.Click += button4_Click;
            buttonFollow = new Button { Location = new Point(258, 110), Size = new Size(75, 27), Text = "FOLLOW", BackColor = Color.WhiteSmoke };
            buttonFollow.Click += button5_Click;
            button1 = new Button { Location = new Point(338, 110), Size = new Size(80, 27), Text = "RECORD", Visible = false };
            button1.MouseHover += button1_MouseHover;
            button2 = new Button { Location = new Point(423, 110), Size = new Size(60, 27), Text = "CLEAR", Visible = false };
            button2.MouseHover += button2_MouseHover;
            labelContactsCounter = new Label { Location = new Point(345, 115), AutoSize = true, Text = "0" };
            labelContactsCounter.MouseHover += labelContactsCounter_MouseHover;
            labelSpotOnFrequency = new Label { Location = new Point(375, 115), AutoSize = true };
            labelSpotOnFrequency.Click += labelSpotOnFrequency_Click;
            groupBox1.Controls.AddRange(new Control[] { textBoxCalLSign, textBoxFreq, comboBoxMODE, textBoxSntReport, textBoxRcvReport, textBoxName, textBoxLOCATOR, comboBoxDCXX, dateTimeStartTime, checkBoxLockTime, textBoxComments, labelQSOCounter, textBoxContentSENT, textBoxContentRecieved, buttonLog, buttonSpot, button4, buttonFollow, button1, button2, labelContactsCounter, labelSpotOnFrequency });
            // 
            // panelStatus (clocks, S-meter, power)
            // 
            panelStatus.Dock = DockStyle.Right;
            panelStatus.Width = 270;
            labelClock = new Label { Location = new Point(5, 5), AutoSize = true, Text = "00:00", Font = new Font("Segoe UI", 20F, FontStyle.Bold) };
            labelClock.Click += labelClock_Click;
            labelUTC = new Label { Location = new Point(120, 14), AutoSize = true, Text = "UTC" };
            labelClockUTC = new Label { Location = new Point(155, 5), AutoSize = true, Text = "00:00", Font = new Font("Segoe UI", 20F, FontStyle.Bold) };
            labelClockUTC.Click += labelClockUTC_Click;
            label5 = NewCaption("S1", 5, 48);
            label6 = NewCaption("S3", 30, 48);
            label7 = NewCaption("S5", 55, 48);
            label8 = NewCaption("S7", 80, 48);
            label9 = NewCaption("S9", 105, 48);
            label10 = NewCaption("+20", 135, 48);
            label11 = NewCaption("+40", 165, 48);
            label12 = NewCaption("+60", 195, 48);
            label10.ForeColor = label11.ForeColor = label12.ForeColor = Color.Red;
            progressBarSMETER1 = new ProgressBar { Location = new Point(5, 66), Size = new Size(220, 12), Maximum = 255 };
            progressBarSMETER2 = new ProgressBar { Location = new Point(5, 82), Size = new Size(220, 12), Maximum = 255 };
            labelPOWER = new Label { Location = new Point(5, 98), AutoSize = true, Text = "Radio Power: 0 watts" };
            panelStatus.Controls.AddRange(new Control[] { labelClock, labelUTC, labelClockUTC, label5, label6, label7, label8, label9, label10, label11, label12, progressBarSMETER1, progressBarSMETER2, labelPOWER });
            // 
            // panelEntry
            // 
            panelEntry.Dock = DockStyle.Top;
            panelEntry.Height = 150;
            panelEntry.Controls.Add(groupBox1);
            panelEntry.Controls.Add(panelStatus);
            // 
            // dataGridView1 (search results)
            // 
            dataGridView1.Dock = DockStyle.Top;
            dataGridView1.Height = 100;
            dataGridView1.ReadOnly = true;
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.ContextMenuStrip = contextMenuStripSearch;
            // 
            // splitContainer1 (band plan | main area)
            // 
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Size = new Size(1400, 800);
            splitContainer1.SplitterDistance = 220;
            label31.Dock = DockStyle.Top;
            label31.Text = "Band Plan";
            label31.Click += label31_Click_1;
            treeView1.Dock = DockStyle.Fill;
            treeView1.AfterSelect += treeView1_AfterSelect;
            treeView1.MouseEnter += treeView1_MouseEnter;
            treeView1.MouseLeave += treeView1_MouseLeave;
            splitContainer1.Panel1.Controls.Add(treeView1);
            splitContainer1.Panel1.Controls.Add(label31);
            splitContainer1.Panel2.Controls.Add(splitContainer2);
            splitContainer1.Panel2.Controls.Add(dataGridView1);
            splitContainer1.Panel2.Controls.Add(panelEntry);
            // 
            // splitContainer2 (notepad and activity log | tabs)
            // 
            splitContainer2.Dock = DockStyle.Fill;
            splitContainer2.Size = new Size(1170, 570);
            splitContainer2.SplitterDistance = 260;
            richTextBoxNotePad.Dock = DockStyle.Fill;
            richTextBoxNotePad.TextChanged += richTextBoxNotePad_TextChanged;
            richTextBox1.Dock = DockStyle.Bottom;
            richTextBox1.Height = 220;
            richTextBox1.ReadOnly = true;
            richTextBox1.TextChanged += richTextBox1_TextChanged;
            splitContainer2.Panel1.Controls.Add(richTextBoxNotePad);
            splitContainer2.Panel1.Controls.Add(NewCaption("Notepad", 0, 0, DockStyle.Top));
            splitContainer2.Panel1.Controls.Add(richTextBox1);
            splitContainer2.Panel1.Controls.Add(NewCaption("Activity Log", 0, 0, DockStyle.Bottom));
            splitContainer2.Panel2.Controls.Add(tabControl);
            splitContainer2.Panel2.Controls.Add(flowLayoutPanelTABS);
            // 
            // flowLayoutPanelTABS
            // 
            flowLayoutPanelTABS.Dock = DockStyle.Top;
            flowLayoutPanelTABS.AutoSize = true;
            buttonTABEARTH = new Button { Text = "Earth", AutoSize = true };
            buttonTABEARTH.Click += buttonTABEARTH_Click;
            buttonLIGHTNING = new Button { Text = "Lightning", AutoSize = true };
            buttonPSK = new Button { Text = "PSK Reporter", AutoSize = true };
            buttonTABFB = new Button { Text = "Facebook", AutoSize = true };
            buttonTABWHATSAPP = new Button { Text = "WhatsApp", AutoSize = true };
            buttonTABDISCORD = new Button { Text = "Discord", AutoSize = true };
            buttonTABTELEGRAM = new Button { Text = "Telegram", AutoSize = true };
            buttonCOMPUTERVOICE = new Button { Text = "Computer Voice", AutoSize = true };
            buttonCOMPUTERVOICE.Click += button33_Click;
            // One button for each page that has none: in dark mode the tab strip is hidden and these are the way to the pages.
            var pageButtons = new[] { "QRZ", "Cloud", "General Logging", "Map", "DX Cluster", "Web SDR", "SSTV" }.Select(page => new Button { Text = page, AutoSize = true }).ToArray();
            flowLayoutPanelTABS.Controls.AddRange(pageButtons);
            flowLayoutPanelTABS.Controls.AddRange(new Control[] { buttonTABEARTH, buttonLIGHTNING, buttonPSK, buttonTABFB, buttonTABWHATSAPP, buttonTABDISCORD, buttonTABTELEGRAM, buttonCOMPUTERVOICE });
            // The tab buttons that no handler serves select the page of their own text.
            foreach (Button tabButton in pageButtons.Concat(new[] { buttonLIGHTNING, buttonPSK, buttonTABFB, buttonTABWHATSAPP, buttonTABDISCORD, buttonTABTELEGRAM }))
            {
                tabButton.Click += (sender, e) => SlectTabByTabText(((Button)sender).Text);
            }
            // 
            // tabControl
            // 
            tabControl.Dock = DockStyle.Fill;
            tabControl.DrawItem += tabControl_DrawItem;
            tabPageQRZ.Text = "QRZ";
            tabPageCloud.Text = "Cloud";
            tabPage5.Text = "General Logging";
            tabPage5.Paint += tabPage5_Paint;
            tabPageMaps.Text = "Map";
            tabPageTelnet.Text = "DX Cluster";
            tabPageTelnet.Click += tabPageTelnet_Click;
            tabPageSDR.Text = "Web SDR";
            tabPageSSTV.Text = "SSTV";
            tabPageComputerVoice.Name = "tabPageComputerVoice";
            tabPageComputerVoice.Text = "Computer Voice";
            tabPageEARTH.Text = "Earth";
            tabPageLIGHTNING.Text = "Lightning";
            tabPagePSKReporter.Text = "PSK Reporter";
            tabPageFaceBook.Text = "Facebook";
            tabPageWhatsApp.Text = "WhatsApp";
            tabPageDiscord.Text = "Discord";
            tabPageTelegram.Text = "Telegram";
            tabControl.TabPages.AddRange(new TabPage[] { tabPageQRZ, tabPageCloud, tabPage5, tabPageMaps, tabPageTelnet, tabPageSDR, tabPageSSTV, tabPageComputerVoice, tabPageEARTH, tabPageLIGHTNING, tabPagePSKReporter, tabPageFaceBook, tabPageWhatsApp, tabPageDiscord, tabPageTelegram });
            // 
            // dataGridView2 (general log)
            // 
            dataGridView2.Dock = DockStyle.Fill;
            dataGridView2.ReadOnly = true;
            dataGridView2.AllowUserToAddRows = false;
            dataGridView2.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView2.ContextMenuStrip = contextMenuStripLog;
            dataGridView2.CellFormatting += dataGridViewGeneralLoggins_CellFormatting;
            dataGridView2.KeyUp += dataGridViewGeneralLoggins_KeyUp;
            dataGridView2.UserDeletedRow += dataGridViewGeneralLoggins_UserDeletedRow;
            tabPage5.Controls.Add(dataGridView2);
            // 
            // tabPageMaps: options | Google map (Panel2 holds the map browser)
            // 
            splitContainerMAPS.Dock = DockStyle.Fill;
            splitContainerMAPS.Size = new Size(900, 500);
            splitContainerMAPS.SplitterDistance = 220;
            splitContainerMAPS.Panel1.Paint += splitContainerMAPS_Panel1_Paint;
            checkBoxAutoMapLastContact.Dock = DockStyle.Top;
            checkBoxAutoMapLastContact.Text = "Auto map last contact";
            groupBox4.Dock = DockStyle.Top;
            groupBox4.Height = 105;
            groupBox4.Text = "Fill missing name and location";
            groupBox4.Enter += groupBox4_Enter;
            radioButtonALL.Location = new Point(10, 20);
            radioButtonALL.AutoSize = true;
            radioButtonALL.Text = "All contacts";
            radioButtonRecent.Location = new Point(10, 42);
            radioButtonRecent.AutoSize = true;
            radioButtonRecent.Checked = true;
            radioButtonRecent.Text = "Recent contacts";
            button7.Location = new Point(10, 68);
            button7.AutoSize = true;
            button7.Text = "Run";
            button7.Click += button7_Click;
            groupBox4.Controls.AddRange(new Control[] { radioButtonALL, radioButtonRecent, button7 });
            splitContainerMAPS.Panel1.Controls.Add(groupBox4);
            splitContainerMAPS.Panel1.Controls.Add(checkBoxAutoMapLastContact);
            tabPageMaps.Controls.Add(splitContainerMAPS);
            // 
            // tabPageTelnet: spot list over the raw output of clusters 1 and 2
            // 
            listViewTelnet.Dock = DockStyle.Fill;
            listViewTelnet.FullRowSelect = true;
            splitContainerCluster.Dock = DockStyle.Bottom;
            splitContainerCluster.Size = new Size(900, 150);
            splitContainerCluster.SplitterDistance = 450;
            richTextBox2.Dock = DockStyle.Fill;
            richTextBox3.Dock = DockStyle.Fill;
            splitContainerCluster.Panel1.Controls.Add(richTextBox2);
            splitContainerCluster.Panel2.Controls.Add(richTextBox3);
            tabPageTelnet.Controls.Add(listViewTelnet);
            tabPageTelnet.Controls.Add(splitContainerCluster);
            // 
            // tabPageSDR: SDR buttons over the SDR browser panel
            // 
            flowLayoutPanelSDR.Dock = DockStyle.Top;
            flowLayoutPanelSDR.AutoSize = true;
            button3 = new Button { Text = "TOGGLE WEB SDR", AutoSize = true, BackColor = Color.Orange };
            button3.Click += button3_Click_1;
            linkLabel1 = new LinkLabel { Text = "WebSDR Twente", AutoSize = true };
            linkLabel1.LinkClicked += linkLabel1_LinkClicked_1;
            linkLabel2 = new LinkLabel { Text = "rx.linkfanel.net", AutoSize = true };
            linkLabel2.LinkClicked += linkLabel2_LinkClicked_2;
            buttonSaveSDR = new Button { Text = "Save M1", AutoSize = true };
            buttonSaveSDR.Click += button4_Click_1;
            button37 = new Button { Text = "Save M2", AutoSize = true };
            button37.Click += button37_Click;
            button38 = new Button { Text = "Save M3", AutoSize = true };
            button38.Click += button38_Click;
            button39 = new Button { Text = "Save M4", AutoSize = true };
            button39.Click += button39_Click;
            button40 = new Button { Text = "Save M5", AutoSize = true };
            button40.Click += button40_Click;
            button41 = new Button { Text = "Save M6", AutoSize = true };
            button41.Click += button41_Click;
            button5 = new Button { Text = "M1", AutoSize = true };
            button5.Click += button5_Click_1;
            button6 = new Button { Text = "M2", AutoSize = true };
            button6.Click += button6_Click_1;
            button6.Click += button6_Click;
            button33 = new Button { Text = "M3", AutoSize = true };
            button33.Click += button33_Click_1;
            button34 = new Button { Text = "M4", AutoSize = true };
            button34.Click += button34_Click;
            button36 = new Button { Text = "M5", AutoSize = true };
            button36.Click += button36_Click;
            button35 = new Button { Text = "M6", AutoSize = true };
            button35.Click += button35_Click;
            flowLayoutPanelSDR.Controls.AddRange(new Control[] { button3, linkLabel1, linkLabel2, buttonSaveSDR, button37, button38, button39, button40, button41, button5, button6, button33, button34, button36, button35 });
            panelSDRBrowser.Dock = DockStyle.Fill;
            tabPageSDR.Controls.Add(panelSDRBrowser);
            tabPageSDR.Controls.Add(flowLayoutPanelSDR);
            // 
            // tabPageSSTV
            // 
            flowLayoutPanel1.Dock = DockStyle.Fill;
            flowLayoutPanel1.AutoScroll = true;
            flowLayoutPanel1.ContextMenuStrip = contextMenuStripSSTV;
            tabPageSSTV.Controls.Add(flowLayoutPanel1);
            // 
            // tabPageComputerVoice
            // 
            comboBoxSPEECH_VOICES.Location = new Point(10, 30);
            comboBoxSPEECH_VOICES.Width = 250;
            comboBoxSPEECH_VOICES.DropDownStyle = ComboBoxStyle.DropDownList;
            radioRUN.Location = new Point(10, 62);
            radioRUN.AutoSize = true;
            radioRUN.Text = "Running: speak the reports when logging";
            radioButtonSpeechOff.Location = new Point(10, 86);
            radioButtonSpeechOff.AutoSize = true;
            radioButtonSpeechOff.Checked = true;
            radioButtonSpeechOff.Text = "Off";
            tabPageComputerVoice.Controls.AddRange(new Control[] { NewCaption("Voice", 10, 10), comboBoxSPEECH_VOICES, radioRUN, radioButtonSpeechOff });
            // 
            // timers and tray icon
            // 
            timerHeartBeat.Interval = 1000;
            timerHeartBeat.Enabled = true;
            timerHeartBeat.Tick += timerHeartBeat_TickAsync;
            timerXMLCluster.Interval = 60000;
            timerXMLCluster.Enabled = true;
            timerXMLCluster.Tick += timerXMLCluster_tick;
            timerReportToCloud.Interval = 30000;
            timerReportToCloud.Enabled = true;
            timerReportToCloud.Tick += timerReportToCloud_Tick;
            timerPTTDownMonitor.Interval = 500;
            timerPTTDownMonitor.Enabled = true;
            timerPTTDownMonitor.Tick += timerPTTDownMonitor_Tick;
            timerSSTV.Interval = 10000;
            timerSSTV.Enabled = true;
            timerSSTV.Tick += timerSSTV_Tick;
            timer3.Interval = 1000;
            timer3.Enabled = true;
            timer3.Tick += timer3_Tick;
            timerRadioMonitor.Interval = 1000;
            timerRadioMonitor.Tick += timerRadioMonitor_Tick;
            notifyIcon1.Icon = SystemIcons.Application;
            notifyIcon1.Text = "Station Master";
            notifyIcon1.Visible = true;
            notifyIcon1.ContextMenuStrip = contextMenuStripTray;
            notifyIcon1.MouseUp += notifyIcon1_MouseUp;
            // 
            // Form1
            // 
            ClientSize = new Size(1400, 860);
            Controls.Add(splitContainer1);
            Controls.Add(panel8);
            Controls.Add(menuStrip1);
            MainMenuStrip = menuStrip1;
            Text = "Station Master Desktop";
            Load += Form1_Load;
            KeyPress += Form1_KeyPress;
            KeyUp += Form1_KeyUp;
            Resize += Form1_Resize;
            ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
            ((System.ComponentModel.ISupportInitialize)dataGridView2).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private static Label NewCaption(string text, int x, int y, DockStyle dock = DockStyle.None)
        {
            return new Label { Text = text, Location = new Point(x, y), AutoSize = dock == DockStyle.None, Dock = dock };
        }

        #endregion

        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem, settingsToolStripMenuItem, profileToolStripMenuItem, toggleDarkModeToolStripMenuItem, openDatabaseLocationToolStripMenuItem, openLogFolderToolStripMenuItem, enableDebugLoggingToolStripMenuItem, checkForUpdatesToolStripMenuItem1, restartToolStripMenuItem, exitToolStripMenuItem2, exitToolStripMenuItem;
        private ToolStripMenuItem logsToolStripMenuItem, ImportToolStripMenuItem, importADIFFIleToolStripMenuItem, pullFromCloudToolStripMenuItem, pullFromCloudlast10DaysToolStripMenuItem, pullFromCloudlast30DaysToolStripMenuItem, pullFromCloudlast90DaysToolStripMenuItem, exportToolStripMenuItem, GeneralLogxlsToolStripMenuItem, GeneralLogcsvToolStripMenuItem, allColumnsToolStripMenuItem, justCallAndTimecsvToolStripMenuItem, generalNonAmateruLogcsvToolStripMenuItem, generalNonAmateurLogadifToolStripMenuItem, fillMissingNameAndLocationToolStripMenuItem, fillMissingToolStripMenuItem, startLogListnerreceivesLogsFromWSJTXToolStripMenuItem;
        private ToolStripMenuItem rigToolStripMenuItem, toggleRigControlItsOnToolStripMenuItem, forceStopToolStripMenuItem, modeRunningToolStripMenuItem, presetsToolStripMenuItem, testToolStripMenuItem2, testToolStripMenuItem;
        private ToolStripMenuItem cloudToolStripMenuItem, connectWithOthersviaCloudToolStripMenuItem, whoSpottedMeToolStripMenuItem;
        private ToolStripMenuItem toolsToolStripMenuItem, launchAppToolStripMenuItem, mMSSTVToolStripMenuItem, toolStripMenuItem1, varAVToolStripMenuItem, rMNoiseAINoiseRemovalToolStripMenuItem, adifMasterToolStripMenuItem, helpToolStripMenuItem, stationsWorkedToolStripMenuItem, stationSearchedToolStripMenuItem, digitalClockToolStripMenuItem, sSTVFormToolStripMenuItem, waveFormToolStripMenuItem, popupLogoToolStripMenuItem, serverModeToolStripMenuItem, testToolStripMenuItem1, testToolStripMenuItem3;
        private ToolStripMenuItem supportToolStripMenuItem1, helpToolStripMenuItem1, yTToolStripMenuItem, discordToolStripMenuItem, reviewsToolStripMenuItem, supportToolStripMenuItem, donateToolStripMenuItem, payPalMeToolStripMenuItem, payPalDonationhasFeeToolStripMenuItem, buyMeACoffeeToolStripMenuItem, whyShouldIdToolStripMenuItem, creditsToolStripMenuItem, stationMasterToolStripMenuItem;
        private ContextMenuStrip contextMenuStripLog, contextMenuStripSearch, contextMenuStripContest, contextMenuStripSSTV, contextMenuStripTray;
        private ToolStripMenuItem editToolStripMenuItem, DeleteToolStripMenuItem, sendToQrzToolStripMenuItem, sendToEQSLToolStripMenuItem, sendToCloudToolStripMenuItem, displaToolStripMenuItem, addMissingNameAndLocationDataToolStripMenuItem, viewOperatorsQRZPageToolStripMenuItem, googleSearchThisOperatorToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem6, toolStripMenuItem2, serialNumberToolStripMenuItem, iTUZoneToolStripMenuItem, cQZoneToolStripMenuItem, otherFixedValueToolStripMenuItem, sentToCloudSSTVFeedToolStripMenuItem, deleteSelectedImagesToolStripMenuItem, exitToolStripMenuItem1, exitStationMasterToolStripMenuItem;
        private Panel panel8, panelEntry, panelStatus, panelSDRBrowser;
        private SplitContainer splitContainer1, splitContainer2, splitContainerMAPS, splitContainerCluster;
        private GroupBox groupBox1, groupBox4;
        private TextBox textBoxCalLSign, textBoxFreq, textBoxSntReport, textBoxRcvReport, textBoxName, textBoxLOCATOR, textBoxComments, textBoxContentSENT, textBoxContentRecieved;
        private ComboBox comboBoxMODE, comboBoxDCXX, comboBoxSPEECH_VOICES;
        private DateTimePicker dateTimeStartTime;
        private CheckBox checkBoxLockTime, checkBoxAutoMapLastContact;
        private RadioButton radioButtonALL, radioButtonRecent, radioRUN, radioButtonSpeechOff;
        private Button buttonLog, buttonSpot, button1, button2, button3, button4, buttonFollow, button7, buttonSaveSDR, button5, button6, button33, button34, button35, button36, button37, button38, button39, button40, button41;
        private Button buttonTABEARTH, buttonLIGHTNING, buttonPSK, buttonTABFB, buttonTABWHATSAPP, buttonTABDISCORD, buttonTABTELEGRAM, buttonCOMPUTERVOICE;
        private Label label5, label6, label7, label8, label9, label10, label11, label12, label31, labelClock, labelClockUTC, labelUTC, labelContactsCounter, labelPOWER, labelQSOCounter, labelSpotOnFrequency;
        private LinkLabel linkLabel1, linkLabel2;
        private ProgressBar progressBarSMETER1, progressBarSMETER2;
        private TreeView treeView1;
        private ListView listViewTelnet;
        private RichTextBox richTextBox1, richTextBox2, richTextBox3, richTextBoxNotePad;
        private DataGridView dataGridView1, dataGridView2;
        private FlowLayoutPanel flowLayoutPanel1, flowLayoutPanelTABS, flowLayoutPanelSDR;
        private TabControl tabControl;
        private TabPage tabPageQRZ, tabPageCloud, tabPage5, tabPageMaps, tabPageTelnet, tabPageSDR, tabPageSSTV, tabPageComputerVoice, tabPageEARTH, tabPageLIGHTNING, tabPagePSKReporter, tabPageFaceBook, tabPageWhatsApp, tabPageDiscord, tabPageTelegram;
        private ToolTip toolTip1;
        private NotifyIcon notifyIcon1;
        private System.Windows.Forms.Timer timerHeartBeat, timerXMLCluster, timerReportToCloud, timerPTTDownMonitor, timerSSTV, timer3, timerRadioMonitor;
    }
}
