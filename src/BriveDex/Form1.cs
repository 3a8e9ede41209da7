/*
 * Builds the main window of a station logging desk: it loads the contact log into grids, searches
 * past contacts as a callsign is typed, and hosts a set of embedded web views. The constructor
 * builds the controls, starts the web view setup without awaiting it, and then loads the log grid.
 * All web views share one WebView2 environment whose profile folder is chosen per active callsign,
 * and registry settings decide which tabs exist. Navigation handlers copy details scraped from the
 * QRZ view into the entry boxes and inject dark-mode styling when that setting is on.
 */
using Microsoft.Web.WebView2.Core;



namespace BriveDex
{
    public partial class Form1 : Form
    {

        /// <summary>
        /// One lookup client per form instance, created together with the form.
        /// </summary>
        private StationMaster.QrzAPI qrzAPI = new StationMaster.QrzAPI();

        private string appVersion = "0.0.0.0";


        /// <summary>
        /// Separate spot lists are kept for general bands and for 11m.
        /// </summary>
        private List<string> OurSpotList = new List<string>();
        private List<string> OurSpotList_11m = new List<string>();

        // defined band list
        List<string> AllKnownBands = new List<string> { "1.2cm", "1.25cm", "3cm", "13cm", "23cm", "70cm", "2m", "4m", "6m", "10m", "11m", "12m", "15m", "17m", "20m", "30m", "40m", "60m", "80m", "160m" };

        /// <summary>
        /// Spots in structured form, held alongside the plain string spot lists above.
        /// </summary>
        private List<ClusterSpot> ClusterSpots = new List<ClusterSpot>();
        private List<string> radio_modes = new List<string> { "AM", "FM", "USB", "LSB", "USB-D", "LSB-D", "CW" };
        /// <summary>
        /// Not every entry here has a key in sub_mode_map (FT8 and SSTV have none), so code that
        /// looks a mode up there has to handle a missing key.
        /// </summary>
        private List<string> non_radio_modes = new List<string> { "FT4", "FT8", "SSTV", "FST4W", "FST4", "JS8", "DMR", "C4FM", "DSTAR", "FREEDV", "ECHOLINK", "PSK31", "RTTY", "ALLSTAR", "FREESTAR", "M17", "P25", "PEANUT", "NXDN", "TGIF", "VARA HF", "VARA SATELLITE", "VARA FM 1200", "VARA FM 9600", "VARA FM 9600", "VARA FM 9600", "VARA FM 9600", "VARA FM 9600", "VARA FM 9600", "OLIVIA 4/125", "OLIVIA 4/250", "OLIVIA 8/250", "OLIVIA 8/500", "OLIVIA 16/500", "OLIVIA 16/1000", "OLIVIA 32/1000" };
        /// <summary>
        /// Maps each specific mode to its parent mode, for example "USB-D" to "SSB" or "OLIVIA
        /// 8/500" to "OLIVIA"; each parent name also maps to itself, so a lookup succeeds whether
        /// it gets a child or a parent.
        /// </summary>
        private Dictionary<string, string> sub_mode_map = new Dictionary<string, string> { { "FT4", "MFSK" }, { "FST4W", "MFSK" }, { "FST4", "MFSK" }, { "JS8", "MFSK" }, { "JTMS", "MFSK" }, { "MFSK", "MFSK" }, { "PSK31", "PSK" }, { "PSK", "PSK" }, { "ASCI", "RTTY" }, { "RTTY", "RTTY" }, { "DSTAR", "DIGITALVOICE" }, { "DMR", "DIGITALVOICE" }, { "C4FM", "DIGITALVOICE" },  { "ECHOLINK", "DIGITALVOICE" },  { "FREEDV", "DIGITALVOICE" },  { "M17", "DIGITALVOICE" },  { "ALLSTAR", "DIGITALVOICE" },  { "FREESTAR", "DIGITALVOICE" },  { "P25", "DIGITALVOICE" },  { "PEANUT", "DIGITALVOICE" },  { "NXDN", "DIGITALVOICE" },  { "TGIF", "DIGITALVOICE" },  { "DIGITALVOICE", "DIGITALVOICE" }, { "USB", "SSB" }, { "LSB", "SSB" }, { "USB-D", "SSB" }, { "LSB-D", "SSB" }, { "SSB", "SSB" }, { "VARA HF", "DYNAMIC" }, { "VARA SATELLITE", "DYNAMIC" }, { "VARA FM 1200", "DYNAMIC" }, { "VARA FM 9600", "DYNAMIC" }, { "DYNAMIC", "DYNAMIC" }, { "OLIVIA 4/125", "OLIVIA" }, { "OLIVIA 4/250", "OLIVIA" }, { "OLIVIA 8/250", "OLIVIA" }, { "OLIVIA 8/500", "OLIVIA" }, { "OLIVIA 16/500", "OLIVIA" }, { "OLIVIA 16/1000", "OLIVIA" }, { "OLIVIA 32/1000", "OLIVIA" }, { "OLIVIA", "OLIVIA" }};
        /// <summary>
        /// Each preset name holds a dictionary with exactly one pair of frequency text to radio
        /// mode, and every mode used here also appears in radio_modes.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> sstv_presets = new Dictionary<string, Dictionary<string, string>>{ { "SSTV 160m", new Dictionary<string, string> { { "1.890", "USB-D"} } }, { "SSTV 80m", new Dictionary<string, string> { { "3.730", "USB-D"} } }, { "SSTV 40m", new Dictionary<string, string> { { "7.171", "USB-D"} } }, { "SSTV 30m", new Dictionary<string, string> { { "10.132", "USB-D"} } }, { "SSTV 20m", new Dictionary<string, string> { { "14.230", "USB-D"} } }, { "SSTV 17m", new Dictionary<string, string> { { "18.107", "USB-D"} } }, { "SSTV 15m", new Dictionary<string, string> { { "21.340", "USB-D"} } }, { "SSTV 12m", new Dictionary<string, string> { { "24.975", "USB-D"} } }, { "SSTV 10m", new Dictionary<string, string> { { "28.680", "USB-D"} } }, { "SSTV 6m", new Dictionary<string, string> { { "50.510", "FM" } } }, { "SSTV 2m", new Dictionary<string, string> { { "144.500", "FM" } } } };
        /// <summary>
        /// Kept as parallel lists so that background work can be cancelled and its tasks tracked
        /// together.
        /// </summary>
        private List<CancellationTokenSource> cancellationTokens = new List<CancellationTokenSource>();
        private List<Task> runningTasks = new List<Task>();
        /// <summary>
        /// Candidate callsigns for partial matching; ReloadSearchLogsLists adds any entry that
        /// contains the typed text to the search results.
        /// </summary>
        private List<string> superCheckPartial = new List<string>();
        private Dictionary<int, string> randomGreating = new Dictionary<int, string>() { { 1, "thanks for the quick contact" }, { 2, "thanks for the contact, 73" }, { 3, "thanks for coming back to the call" }, { 4, "all the best" }, { 5, "I look forward to the next one" }, { 6, "catch you further down the log" }, { 7, "many thanks" } };
        /// <summary>
        /// Keys are digits, '/' and upper-case letters only, so callers must upper-case a callsign
        /// first or lower-case letters will find no entry.
        /// </summary>
        private Dictionary<char, string> natoAlphabet = new Dictionary<char, string>() { { '0', "Zero" }, { '1', "One" }, { '2', "Two" }, { '3', "Three" }, { '4', "Four" }, { '5', "Five" }, { '6', "Six" }, { '7', "Seven" }, { '8', "Eight" }, { '9', "Nine" }, { '/', "slash" }, { 'A', "Alpha" }, { 'B', "Bravo" }, { 'C', "Charlie" }, { 'D', "Delta" }, { 'E', "Echo" }, { 'F', "Foxtrot" }, { 'G', "Golf" }, { 'H', "Hotel" }, { 'I', "India" }, { 'J', "Juliet" }, { 'K', "Kilo" }, { 'L', "Lima" }, { 'M', "Mike" }, { 'N', "November" }, { 'O', "Oscar" }, { 'P', "Poppa" }, { 'Q', "Quebec" }, { 'R', "Romeo" }, { 'S', "Sierra" }, { 'T', "Tango" }, { 'U', "Uniform" }, { 'V', "Victor" }, { 'W', "Whiskey" }, { 'X', "X-ray" }, { 'Y', "Yankee" }, { 'Z', "Zulu" }};
        /// <summary>
        /// Path.GetTempFileName creates an empty file on disk as soon as the form is constructed,
        /// so each form instance claims its own temporary file.
        /// </summary>
        private string WAVoutputFilePathName = System.IO.Path.GetTempFileName();
        private Settings settingsForm = new Settings();
 
        string lastselectedmode = "SSB";

        private int log_mode = 1;
        DateTime recordingstarted = DateTime.MinValue;
        /// <summary>
        /// Interval 900000 ms is 15 minutes; the timer starts disabled and ticks only after
        /// something sets Enabled.
        /// </summary>
        System.Windows.Forms.Timer mp3Timeout = new System.Windows.Forms.Timer() { Interval = 900000, Enabled = false };
        StationMaster.Globe workedStationsMAP = new StationMaster.Globe();
        StationMaster.Globe searchedStationsMAP = new StationMaster.Globe();

        public Form1()
        {
            // Must run first, because every later step reads or adds to designer controls.
            InitializeComponent();
            Log("Station Master, starting..");
            // Not awaited, so the constructor moves on to the log load while the browser
            // environment is still being created, and any exception from it does not reach this
            // constructor.
            InitializeBrowserTabsAsync();
         
            InitilizeDatabase();
        }



        private void InitilizeDatabase()
        {
            // Fills the main log grid; its guard flags may make this call return without loading
            // anything.
            ReloadLogsLists();
        }



        /// <summary>
        /// async void, so callers cannot await it and failures surface only through Log. With
        /// searching false the grid is cleared and then reloaded from the typed text; with
        /// searching true the grid keeps its content unless a new result replaces it, and the
        /// lookup is skipped completely when the history setting is off. Text of three characters
        /// or fewer loads nothing, so a non-search call then leaves the grid empty.
        /// </summary>
        public async void ReloadSearchLogsLists(bool searching = false)
        {
            try
            {
                // clear the search list
                if (!searching)
                {
                    dataGridView1.DataSource = null;
                }
                else
                {
                    // A missing setting counts as "True"; a stored value that bool.Parse cannot
                    // read throws and ends up in the catch.
                    if (!bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.lookup_my_callsign_history) ?? "True").ToString()))
                    {
                        return;
                    }
                }

                System.Data.DataTable dataTable;

                // Length is measured before trimming, so "AB " passes this check even though the
                // trimmed callsign has only two characters.
                if (textBoxCalLSign.Text.Length > 2)
                {

                    string call = textBoxCalLSign.Text.Trim();
                    // tell the SQL Layer to connect
                    var SQLLayer = new SQLDataLayer();
                    dataTable = await SQLLayer.DxlogSearchAsync(textBoxCalLSign.Text.Trim(), searching);

                    // add partial super checks
                    if (searching && textBoxCalLSign.Text.Length > 3 && superCheckPartial.Count > 0)
                    {
                        // Partial matches need more than three typed characters, one more than the
                        // history search needs, and a non-empty candidate list.
                        if (bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.lookup_super_check_partial) ?? "True").ToString()))
                        {
                            foreach (var spcall in superCheckPartial)
                            {
                                // Contains is an ordinal, case-sensitive substring test: typing
                                // "BC1" matches "XBC1Y" but not "xbc1y".
                                if (spcall.Contains(call))
                                {
                                    // The values go into the first three columns of the returned
                                    // table, so that table must have at least three columns that
                                    // take a callsign, a number and text, or Rows.Add throws and
                                    // the search is logged as an error.
                                    dataTable.Rows.Add(spcall, 0, "(super check partial)");
                                }
                            }
                        }
                    }

                    dataGridView1.DataSource = dataTable;
                    dataGridView1.AllowUserToAddRows = false;
                    dataGridView1.AllowUserToDeleteRows = false;
                    dataGridView1.ReadOnly = true;
                    // Throws when the result has no TimeStamp column; the exception is caught
                    // below and only logged, so the grid keeps the rows already bound.
                    dataGridView1.Columns["TimeStamp"].DefaultCellStyle.Format = "dd/MM/yyyy HH:mm:ss";
                    // Invoke runs the resize on the UI thread and waits for it, which is correct
                    // whichever thread the await resumed on.
                    this.Invoke(new Action(() => {
                        dataGridView1.AutoResizeColumns();
                    }));

                }
            }
            catch (Exception ex)
            {

                Log("Log search error " + ex.Message);
            }

        }

        /// <summary>
        /// Loads the most recent page of the general log into dataGridView2 and refreshes the QSO
        /// counter. It skips the reload while the log UI is busy or while several rows are
        /// selected, so an ongoing multi-row selection is not wiped out.
        /// </summary>
        public void ReloadLogsLists()
        {
            // set this as we are manipulating the log items
            if (GeneralLogUIBusy || dataGridView2.SelectedRows.Count > 1 || logLoadError)
            {
                // Once logLoadError is set by a failed load, every later call returns here, so a
                // broken log file shows its message box only once.
                return;
            }
            try
            {

                // load some default items
                var SQLLayer = new SQLDataLayer();
                dataGridView2.DataSource = SQLLayer.Dxlog(500, 0);
                dataGridView2.AllowUserToAddRows = false;
                dataGridView2.AllowUserToDeleteRows = false;
                dataGridView2.ReadOnly = true;
                // The TimeStamp column must exist in the bound table; a missing column throws, and
                // that failure also sets logLoadError.
                dataGridView2.Columns["TimeStamp"].DefaultCellStyle.Format = "dd/MM/yyyy HH:mm:ss";
                // update the counters
                UpdateLogCounters();
            }
            catch (Exception ex)
            {
                // oh ho
                logLoadError = true;
                MessageBox.Show("There is an problem in your log file, it's resulting in the below error\n\n\n" + ex.Message + "\n\n\n", "Log File Error. - please contact support.");
            }

            // Runs even after a load failure, so the columns are resized on whatever the grid
            // already showed.
            dataGridView2.AutoResizeColumns();
        }

        /// <summary>
        /// Shows the number the next contact will get: the count plus one, padded to three digits.
        /// With 41 logged contacts it shows "042"; with 1234 it shows "1235", because PadLeft never
        /// shortens text.
        /// </summary>
        private void UpdateLogCounters()
        {
            // update the left over count
            labelQSOCounter.Text = (new SQLDataLayer().LogCount() + 1).ToString().PadLeft(3, '0');
        }
        // set the bar as red or not
        private void SetProgressBarColour(nint pbPtr, bool makeRed = false)
        {
            // pbPtr has to be the native handle of a progress bar, since the message goes straight
            // to that window.
            if (makeRed)
            {
                SendMessage(pbPtr, 1040u, 2u, 0u); // Error (red)
            }
            else
            {
                SendMessage(pbPtr, 1040u, 1u, 0u); // Normal (green)
            }
        }

        /// <summary>
        /// Creates one WebView2 environment with a per-callsign profile folder and attaches a web
        /// view to each enabled tab, removing the tabs and buttons of services that are turned off.
        /// Each view has its own try/catch, so one failing view shows a message box and the others
        /// still load.
        /// </summary>
        public async Task InitializeBrowserTabsAsync()
        {
            var cwev2 = new CoreWebView2EnvironmentOptions();
            // Lets pages start audio without a click, which embedded players inside the views
            // need.
            cwev2.AdditionalBrowserArguments = "--autoplay-policy=no-user-gesture-required";
            // register for the user folder, give each callsign their own profile + sandbox
            var active_callsign = RegistrySettings.get_active_callsign();
            var folderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\StationMaster";
            if (!string.IsNullOrEmpty(active_callsign))
            {
                // A '/' would create a subfolder, so it becomes '_': the callsign "ABC/P" uses the
                // folder "ABC_P". With no active callsign every profile shares the base folder.
                folderPath = folderPath + @"\" + active_callsign.Replace("/", "_");
            }

            // Outside any try block, so a failure here skips every tab below and the exception
            // stays inside the returned Task.
            var cwe = await CoreWebView2Environment.CreateAsync(null, folderPath, cwev2);

            //browser for google maps
            try
            {
                BrowserGoogleMap = new Microsoft.Web.WebView2.WinForms.WebView2();
                // Not awaited; Source is set right after, before initialization has finished.
                BrowserGoogleMap.EnsureCoreWebView2Async(cwe);
                splitContainerMAPS.Panel2.Controls.Add(BrowserGoogleMap);
                BrowserGoogleMap.Dock = DockStyle.Fill;
                BrowserGoogleMap.TabStop = false;
                BrowserGoogleMap.Source = new Uri("https://maps.google.com/maps?q=");
            }
            catch (Exception ex)
            {

                MessageBox.Show("Error loading google maps " + ex.Message, "Boot Error");
            }

            //browser for qrz
            try
            {

                Browser1 = new Microsoft.Web.WebView2.WinForms.WebView2();
                Browser1.EnsureCoreWebView2Async(cwe);
                tabPageQRZ.Controls.Add(Browser1);
                Browser1.Dock = DockStyle.Fill;
                Browser1.TabStop = false;
                Browser1.Source = new Uri("https://www.qrz.com/");
                // Attached right after Source is set, within the same synchronous run, so the
                // first navigation's completion still reaches the handler.
                Browser1.NavigationCompleted += Browser1_NavigationCompleted;

            }
            catch (Exception ex)
            {

                MessageBox.Show("Error loading QRZ " + ex.Message, "Boot Error");
            }
            // The hide_* settings default to "True", so these optional tabs stay hidden until a
            // setting stores "False". These parses sit outside any try, so an unreadable value
            // ends the whole method at that point.
            bool hide_lightning = bool.Parse((string)(RegistrySettings.GetSetting(RegistrySettings.SettingName.hide_lightning) ?? "True"));
            //hide lightning?
            if (!hide_lightning)
            {
                try
                {
                    BrowserLightningMAP = new Microsoft.Web.WebView2.WinForms.WebView2();
                    BrowserLightningMAP.EnsureCoreWebView2Async(cwe);
                    tabPageLIGHTNING.Controls.Add(BrowserLightningMAP);
                    BrowserLightningMAP.Dock = DockStyle.Fill;
                    BrowserLightningMAP.TabStop = false;
                    BrowserLightningMAP.Source = new Uri("https://map.blitzortung.org/#1/25.8/8");
                }
                catch (Exception ex)
                {

                    MessageBox.Show("Error loading Lightning Map " + ex.Message, "Boot Error");
                }
            }
            else
            {
                tabControl.TabPages.Remove(tabPageLIGHTNING);
                buttonLIGHTNING.Hide();
            }
            //browser for sdr
            try
            {
                Browser4 = new Microsoft.Web.WebView2.WinForms.WebView2();
                Browser4.EnsureCoreWebView2Async(cwe);
                Browser4.Dock = DockStyle.Fill;
                panelSDRBrowser.Controls.Add(Browser4);
                Browser4.TabStop = false;
                // No Source is set here; the SDR view navigates only if auto start is on, further
                // down, and attaching the handler first means dark mode also applies to that first
                // page.
                Browser4.NavigationCompleted += Browser4_NavigationCompleted2;

            }
            catch (Exception ex)
            {

                MessageBox.Show("Error loading SDR " + ex.Message, "Boot Error");
            }

            //browser for cloud
            try
            {
                Browser5 = new Microsoft.Web.WebView2.WinForms.WebView2();
                Browser5.EnsureCoreWebView2Async(cwe);
                tabPageCloud.Controls.Add(Browser5);
                Browser5.Dock = DockStyle.Fill;
                Browser5.TabStop = false;
            }
            catch (Exception ex)
            {

                MessageBox.Show("Error loading Cloud " + ex.Message, "Boot Error");
            }

            // psk reporter 
            // dispose of psk reporter as a tab if hidden
            bool hide_psk = bool.Parse((string)(RegistrySettings.GetSetting(RegistrySettings.SettingName.hide_psk) ?? "True"));
            if (!hide_psk)
            {
                try
                {
                    BrowserPSKReporter = new Microsoft.Web.WebView2.WinForms.WebView2();
                    BrowserPSKReporter.EnsureCoreWebView2Async(cwe);
                    tabPagePSKReporter.Controls.Add(BrowserPSKReporter);
                    BrowserPSKReporter.Dock = DockStyle.Fill;
                    BrowserPSKReporter.TabStop = false;
                    BrowserPSKReporter.Source = new Uri("https://pskreporter.info/pskmap.html");
                }
                catch (Exception ex)
                {

                    MessageBox.Show("Error loading PSK " + ex.Message, "Boot Error");
                }
            }
            else
            {
                tabControl.TabPages.Remove(tabPagePSKReporter);
                buttonPSK.Hide();
            }

            try
            {
                // dark mode settings
                if (bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.dark_mode) ?? "True").ToString()))
                {
                    // The cloud view gets its address only here, after its own try above, so if
                    // creating Browser5 failed, this line throws and shows a second cloud error.
                    Browser5.Source = new Uri("https://portal.example/?dark_mode=1");
                } else
                {
                    Browser5.Source = new Uri("https://portal.example/?light_mode=1");
                }
            }
            catch (Exception ex)
            {

                MessageBox.Show("Error loading Cloud " + ex.Message, "Boot Error");
            }
                // get the sdr client going
                try
            {
                // sdr client from register
                if (bool.Parse((string)(RegistrySettings.GetSetting(RegistrySettings.SettingName.sdr_auto_start) ?? "False")))
                {
                    // Runs only when sdr_auto_start is set (it defaults to "False"); with no
                    // stored URL the default address is used, and an invalid stored URL throws
                    // inside this try.
                    Browser4.Source = new Uri((string)(RegistrySettings.GetSetting(RegistrySettings.SettingName.sdr_url) ?? "http://websdr.heppen.be/"));
                }
            }
            catch (Exception ex)
            {

                MessageBox.Show("Error loading SDR " + ex.Message, "Boot Error");
            }
            // fb messanger
            bool hide_fb = bool.Parse((string)(RegistrySettings.GetSetting(RegistrySettings.SettingName.hide_fb) ?? "True"));
            if (!hide_fb)
            {
                //browser for Facebook Messengner
                try
                {
                    BrowserFB = new Microsoft.Web.WebView2.WinForms.WebView2();
                    BrowserFB.EnsureCoreWebView2Async(cwe);
                    tabPageFaceBook.Controls.Add(BrowserFB);
                    BrowserFB.Dock = DockStyle.Fill;
                    BrowserFB.TabStop = false;
                    BrowserFB.Source = new Uri("https://www.messenger.com/login.php");
                }
                catch (Exception ex)
                {

                    MessageBox.Show("Error loading Facebook Tab " + ex.Message, "Boot Error");
                }
            }
            else
            {
                tabControl.TabPages.Remove(tabPageFaceBook);
                buttonTABFB.Hide();
            }
            // whatsapp
            bool hide_whatsapp = bool.Parse((string)(RegistrySettings.GetSetting(RegistrySettings.SettingName.hide_whatsapp) ?? "True"));
            if (!hide_whatsapp)
            {
                //browser for WA
                try
                {
                    BrowserWA = new Microsoft.Web.WebView2.WinForms.WebView2();
                    BrowserWA.EnsureCoreWebView2Async(cwe);
                    tabPageWhatsApp.Controls.Add(BrowserWA);
                    BrowserWA.Dock = DockStyle.Fill;
                    BrowserWA.TabStop = false;
                    BrowserWA.Source = new Uri("https://web.whatsapp.com/");
                }
                catch (Exception ex)
                {

                    MessageBox.Show("Error loading WhatsApp Tab " + ex.Message, "Boot Error");
                }
            }
            else
            {
                tabControl.TabPages.Remove(tabPageWhatsApp);
                buttonTABWHATSAPP.Hide();
            }
            // discord
            bool hide_discord = bool.Parse((string)(RegistrySettings.GetSetting(RegistrySettings.SettingName.hide_discord) ?? "True"));
            if (!hide_discord)
            {
                //browser for discord
                try
                {
                    BrowserDiscord = new Microsoft.Web.WebView2.WinForms.WebView2();
                    BrowserDiscord.EnsureCoreWebView2Async(cwe);
                    tabPageDiscord.Controls.Add(BrowserDiscord);
                    BrowserDiscord.Dock = DockStyle.Fill;
                    BrowserDiscord.TabStop = false;
                    BrowserDiscord.Source = new Uri("https://discord.com/channels/@me");
                }
                catch (Exception ex)
                {

                    MessageBox.Show("Error loading Discord Tab " + ex.Message, "Boot Error");
                }
            }
            else
            {
                tabControl.TabPages.Remove(tabPageDiscord);
                buttonTABDISCORD.Hide();
            }
            // telegram
            bool hide_telegram = bool.Parse((string)(RegistrySettings.GetSetting(RegistrySettings.SettingName.hide_telegram) ?? "True"));
            if (!hide_telegram)
            {
                //browser for Telegram
                try
                {
                    BrowserTelegram = new Microsoft.Web.WebView2.WinForms.WebView2();
                    BrowserTelegram.EnsureCoreWebView2Async(cwe);
                    tabPageTelegram.Controls.Add(BrowserTelegram);
                    BrowserTelegram.Dock = DockStyle.Fill;
                    BrowserTelegram.TabStop = false;
                    BrowserTelegram.Source = new Uri("https://web.telegram.org/z/");
                }
                catch (Exception ex)
                {

                    MessageBox.Show("Error loading Telegram Tab " + ex.Message, "Boot Error");
                }
            }
            else
            {
                tabControl.TabPages.Remove(tabPageTelegram);
                buttonTABTELEGRAM.Hide();
            }
            // earth
            bool hide_earth = bool.Parse((string)(RegistrySettings.GetSetting(RegistrySettings.SettingName.hide_earth) ?? "True"));
            if (!hide_earth)
            {
                //browser for Earth
                try
                {
                    BrowserEarth = new Microsoft.Web.WebView2.WinForms.WebView2();
                    BrowserEarth.EnsureCoreWebView2Async(cwe);
                    tabPageEARTH.Controls.Add(BrowserEarth);
                    BrowserEarth.Dock = DockStyle.Fill;
                    BrowserEarth.TabStop = false;
                    BrowserEarth.Source = new Uri("https://www.portal.example/globe?ref=desktop");
                }
                catch (Exception ex)
                {

                    MessageBox.Show("Error loading Earth Tab " + ex.Message, "Boot Error");
                }
            }
            else
            {
                tabControl.TabPages.Remove(tabPageEARTH);
                buttonTABEARTH.Hide();
            }

        }

        // get the QRZ data
        private async void Browser1_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // Reads the locator and name from the page after each navigation of the QRZ view; an
            // empty result leaves the current text box content as it is.
            if (!bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.qrz_callsign_lookup_enabled) ?? "True").ToString()))
            {
                var qrzgrid = await GetGridSquareFromQrzTabAsync();
                if (!string.IsNullOrEmpty(qrzgrid))
                {
                    textBoxLOCATOR.Text = qrzgrid.Trim();
                }
                var qrzname = await GetNameFromQrzTabAsync();
                if (!string.IsNullOrEmpty(qrzname))
                {
                    textBoxName.Text = qrzname.Trim();
                }
            }

            // Here dark mode defaults to "False" when the setting is missing, whereas the cloud
            // URL choice above defaults to "True".
            if (bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.dark_mode) ?? "False").ToString()) == true)
            {
                // try to make the tab dark mode
                try
                {
                    Browser1.ExecuteScriptAsync("document.body.style.backgroundColor='#26272c';");
                    // Other example for changing the display of other elements (for example a side navigation bar) is below
                    Browser1.ExecuteScriptAsync("var all = document.getElementsByTagName('*')");
                    // Sets every element to white text on the dark background color, overriding
                    // the page's own inline colors.
                    Browser1.ExecuteScriptAsync("for (var i=0, max=all.length; i < max; i++) {all[i].style.color = 'white'; all[i].style.backgroundColor = '#26272c'; }");
                } catch (Exception ex)
                {
                    // no harm
                }
            }
        }

        // SDR CLient Dark mode
        private void Browser4_NavigationCompleted2(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {

            // Runs after every navigation of the SDR view, so each page loaded there is restyled
            // again.
            if (bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.dark_mode) ?? "False").ToString()) == true)
            {
                // dark mode
                try
                {
                    Browser4.ExecuteScriptAsync("document.body.style.backgroundColor='#26272c';");
                    Browser4.ExecuteScriptAsync("var all = document.getElementsByTagName('*')");
                    // Colors every element's text blue first; the 'ctl' loop below then overrides
                    // those control elements with red text on the dark background, so this order
                    // decides which color wins.
                    Browser4.ExecuteScriptAsync("for (var i=0, max=all.length; i < max; i++) {all[i].style.color = 'blue';}");
                    Browser4.ExecuteScriptAsync("var alldivs = document.getElementsByClassName('ctl')");
                    Browser4.ExecuteScriptAsync("for (var i=0, max=alldivs.length; i < max; i++) {alldivs[i].style.background='#26272c';alldivs[i].style.backgroundColor='#26272c';alldivs[i].style.color='red';}");
                }
                catch (Exception ex)
                {
                    // no harm
                }
            }
        }


        public void ChangeTheme2(Control.ControlCollection container)
        {
          
        }

      
    }

}
