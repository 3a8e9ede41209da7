using StationMaster;
using System.Globalization;

namespace BriveDex
{
    public partial class Form1 : Form
    {
        private double lastFreqReported = 0;
        private bool lastPttStatusReported = false;
        private int lastOpModeReported = 0;
        private bool internetLastState = false;
        private string _followStation = null;
        private int sstvImageCount = 0;

        /// <summary>
        /// Shows in the menu that a cloud key is stored; the menu item then opens the user's cloud page.
        /// </summary>
        private void ConnectedToCloud()
        {
            connectWithOthersviaCloudToolStripMenuItem.Text = "Connected to Cloud";
            connectWithOthersviaCloudToolStripMenuItem.BackColor = System.Drawing.Color.LightGreen;
            Log("Connected to Station Master Cloud");
        }

        /// <summary>
        /// Tunes the rig and the web SDR to the last frequency the followed station reported to the cloud.
        /// </summary>
        private async Task FollowIfFollowing()
        {
            if (_followStation == null || !InternetAvailable())
            {
                return;
            }
            SMCloudAPI.RigControl rig = await new SMCloudAPI().GetRigControlSettingsFor(_followStation);
            // The report's freq is the kHz shown in the frequency box.
            if (rig == null || rig.Freq <= 0 || textBoxFreq.Text == rig.Freq.ToString(CultureInfo.InvariantCulture))
            {
                return;
            }
            Log($"Following {_followStation} to {rig.Freq} {rig.Mode}");
            if (SMRig != null)
            {
                SMRig.SetFreqKHz(rig.Freq);
            }
            UpdateFrequencyBoxAndMeterValues(rig.Freq * 1000);
            try
            {
                SetSdr(rig.Freq.ToString(CultureInfo.InvariantCulture));
            }
            catch (Exception ex)
            {
                Log("Unable to tune the SDR: " + ex.Message);
            }
        }

        private async Task LogMP3(List<string> files, string cloud_id)
        {
            await new SMCloudAPI().PostMp3(files, cloud_id);
        }
    }
}
