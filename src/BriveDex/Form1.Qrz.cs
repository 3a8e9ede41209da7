using StationMaster.Interfaces;

namespace BriveDex
{
    public partial class Form1 : Form
    {
        private IOpSearch MYQRZData;
        private IOpSearch QRZData_B;

        /// <summary>
        /// Looks up the callsign in the callsign box, fills name and locator and shows the station on
        /// the searched-stations map. With the QRZ lookup off, the QRZ tab's page fills them instead.
        /// selectTab switches to the tab chosen for GO in the settings; openQrzPage also opens the
        /// station's QRZ page.
        /// </summary>
        private async Task GOClicked(bool selectTab, bool openQrzPage)
        {
            textBoxCalLSign.Text = textBoxCalLSign.Text.Replace(" ", "").Trim().ToUpper();
            string callsign = textBoxCalLSign.Text;
            if (callsign.Length < 3) { return; }
            bool lookup = bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.qrz_callsign_lookup_enabled) ?? "False").ToString());
            if (openQrzPage || !lookup)
            {
                SearchQrz(callsign);
            }
            if (lookup)
            {
                IOpSearch found = await qrzAPI.Search(callsign);
                if (found != null)
                {
                    QRZData_B = found;
                    bool firstNameOnly = bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.qrz_callsign_lookup_log_first_name_only) ?? "False").ToString());
                    textBoxName.Text = firstNameOnly ? found.fname : found.name_fmt;
                    textBoxLOCATOR.Text = found.grid;
                    addPolyLineToSearchedMAP(MYQRZData, QRZData_B);
                }
            }
            int tab = int.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.tab_for_go) ?? "-1").ToString());
            if (selectTab && tab > -1)
            {
                tabControl.SelectedIndex = tab;
            }
        }

        private void SearchQrz(string callsign)
        {
            Log("Opening QRZ page for " + callsign);
            try { Browser1.Source = new Uri("https://www.qrz.com/db/" + callsign); } catch (Exception) { Log("Error, unable to search QRZ"); }
            tabControl.SelectedTab = tabPageQRZ;
        }
    }
}
