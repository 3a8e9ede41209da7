/*
 * Creates, starts and stops the rig-control object chosen in the registry settings, and switches
 * the radio monitor timer with it. StartRigControl picks FLRig, HamLib or OmniRig from the
 * rig_name setting and starts it. On success it saves rig_control_enabled as true and enables
 * timerRadioMonitor. StopRigControl reverses both steps and releases the rig. StopOmniRig does the
 * same only when the active rig is OmniRig.
 */
using StationMaster.Classes;
using StationMaster.Interfaces;

namespace BriveDex
{
    public partial class Form1 : Form
    {
        ISMRig SMRig;

        // The last frequency CheckFreq read, in Hz.
        int current_freq;

        /// <summary>
        /// Creates and starts the rig chosen in Settings and turns on the radio monitor. TCI has no
        /// rig class, so rig control stays off for it.
        /// </summary>
        private void StartRigControl()
        {
            // An unset value falls through to the default case, which builds OmniRig.
            string rig = (RegistrySettings.GetSetting(RegistrySettings.SettingName.rig_name) ?? "OmniRig1").ToString();
            try
            {
                switch (rig)
                {
                    case "FLRig":
                        SMRig = new FLRigAPI();
                        break;
                    case "HamLib":
                        string path = (RegistrySettings.GetSetting(RegistrySettings.SettingName.hamlib_rigctl_path) ?? "").ToString();
                        string args = $"-m 2 -r {RegistrySettings.GetSetting(RegistrySettings.SettingName.hamlib_server_ip) ?? "127.0.0.1"}:{RegistrySettings.GetSetting(RegistrySettings.SettingName.hamlib_server_port) ?? "4532"} ";
                        // An empty path leaves the rigctl location to HamLibCtl's own default.
                        SMRig = path == "" ? new HamLibCtl(baseArgs: args) : new HamLibCtl(path, args);
                        break;
                    case "TCI":
                        Log("Rig Control: TCI is not supported, rig control stays off");
                        // Returning here leaves rig_control_enabled and the monitor timer
                        // unchanged.
                        return;
                    default:
                        // The OmniRig rig number defaults to 1 and throws if the stored text is
                        // not an integer; that exception is caught below.
                        SMRig = new OmniRigAPI(int.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.omnirig_rig_number) ?? "1").ToString()));
                        break;
                }
                SMRig.Start();
            }
            catch (Exception ex)
            {
                // Clearing the field after a failed start means StopRigControl will not call Stop
                // on a rig that never started.
                SMRig = null;
                Log("Rig Control Error: " + ex.Message);
                return;
            }
            // The setting is saved only after Start succeeds.
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.rig_control_enabled, true);
            timerRadioMonitor.Enabled = true;
            Log("Rig Control started: " + rig);
        }

        /// <summary>
        /// Stops and drops the rig and turns off the radio monitor.
        /// </summary>
        private void StopRigControl()
        {
            timerRadioMonitor.Enabled = false;
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.rig_control_enabled, false);
            // The timer and setting are reset even when no rig exists, so this is also safe to
            // call after a failed start.
            if (SMRig != null)
            {
                SMRig.Stop();
                SMRig = null;
                Log("Rig Control stopped");
            }
        }

        private void StopOmniRig()
        {
            // Any other rig type is left running.
            if (SMRig is OmniRigAPI)
            {
                StopRigControl();
            }
        }
    }
}
