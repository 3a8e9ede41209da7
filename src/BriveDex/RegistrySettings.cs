/*
 * Reads and writes per-user settings under a StationManager key in the current user's registry
 * hive. An active callsign is stored directly under that base key. GetSetting and SaveSetting
 * first read it to build a sub-key path named after that callsign, so each callsign keeps its own
 * settings. If no active callsign can be read, both fall back to the base key itself. Every
 * registry failure is swallowed: reads return null and writes do nothing.
 */
using Microsoft.Win32;
using System;

namespace BriveDex
{
    internal static class RegistrySettings
    {

        /// <summary>
        /// Returns the stored active callsign, upper-cased and trimmed, or null. Null comes back
        /// when the key is absent, when the value is absent (ToString on the missing value throws
        /// and the exception is caught), or on any registry error.
        /// </summary>
        public static string get_active_callsign()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\StationManager"))
                {
                    if (key != null)
                    {
                        return key.GetValue(SettingName.active_callsign.ToString()).ToString().ToUpper().Trim();
                    }
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// CreateSubKey makes the base key if it does not exist yet. A null callsign throws inside
        /// the try, so nothing is saved.
        /// </summary>
        public static void set_active_callsign(string callsign)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\StationManager"))
                {
                    if (key != null)
                    {
                        // The value is normalised on write, so readers see the same upper-case,
                        // trimmed form that get_active_callsign returns.
                        key.SetValue(SettingName.active_callsign.ToString(), callsign.ToUpper().Trim());
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Two-step read: resolve the per-callsign sub-key, then read the named value from it. For
        /// example, with active callsign "K1ABC", sdr_url is read from StationManager\K1ABC.
        /// </summary>
        public static object GetSetting(SettingName sName)
        {
            string path = @"Software\StationManager";

            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\StationManager"))
                {
                    if (key != null)
                    {
                        // If the active callsign value is missing, ToString throws and is caught.
                        // The path then stays at the base key, so the setting is read from the
                        // same level as active_callsign itself.
                        path = path + @"\" + key.GetValue(SettingName.active_callsign.ToString()).ToString();
                    }
                }
            }
            catch (Exception)
            {
            }

            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
                {
                    if (key != null)
                    {
                        // Returns the raw registry object, or null when the value or key is
                        // absent. The caller must cast it to the expected type.
                        return key.GetValue(sName.ToString());
                    }
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Mirrors GetSetting's path resolution, so a value saved here is read back from the same
        /// sub-key while the active callsign is unchanged.
        /// </summary>
        public static void SaveSetting(SettingName sName, object value)
        {
            string path = @"Software\StationManager";

            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\StationManager"))
                {
                    if (key != null)
                    {
                        path = path + @"\" + key.GetValue(SettingName.active_callsign.ToString()).ToString();
                    }
                }
            }
            catch (Exception)
            {
            }

            try
            {
                // CreateSubKey creates the per-callsign sub-key on the first save for a new
                // callsign. SetValue then picks the registry type from the runtime type of value.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(path))
                {
                    if (key != null)
                    {
                        key.SetValue(sName.ToString(), value);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Registry value names come from each member's ToString, so renaming a member makes values
        /// saved under the old name unreachable. active_callsign lives in the base key, and the
        /// other members live in the per-callsign sub-key.
        /// </summary>
        public enum SettingName
        {
            user_callsign,
            user_name,
            user_country,
            sdr_url,
            rig_name,
            rig_port,
            rig_baudrate,
            rig_databits,
            rig_stopbits,
            sdr_auto_start,
            sdr_auto_change_freq,
            rig_control_enabled,
            first_load,
            user_ituzone,
            user_cqzone,
            user_power,
            user_gridsquare,
            user_nonamateurcallsign,
            rig_control_limp_mode,
            contest_id,
            qrz_api_key,
            log_time_offset,
            app_auto_start,
            cloud_api_key,
            udp_server_port,
            log_file_name,
            sdr_auto_mute,
            hide_fb,
            hide_discord,
            hide_whatsapp,
            monitor_ptt,
            udp_server_port_n1mm,
            qrz_username,
            qrz_password,
            sdr_auto_mute_browser,
            dark_mode,
            dual_fvo_lock,
            hide_telegram,
            tab_for_go,
            digital_s_meter,
            digital_power_meter,
            sound_source,
            log_cat_power,
            enable_adif_server,
            enable_xml_server,
            xml_server_port,
            udp_forwarder_port,
            xml_forwarder_port,
            enable_adif_forwarder,
            enable_xml_forwarder,
            omnirig_rig_number,
            spectrum_sound_source,
            wsjtx_server_port,
            active_callsign,
            show_clock_1,
            show_clock_2,
            hide_lightning,
            hide_sstv,
            hide_solar,
            hide_psk,
            sound_transmit,
            eqsl_username,
            eqsl_password,
            ham_cluster_host_and_port,
            ham_cluster_username,
            ham_cluster_password,
            cb_cluster_host_and_port,
            cb_cluster_username,
            cb_cluster_password,
            shutting_down,
            qrz_callsign_lookup_enabled,
            qrz_auto_contact_upload_enabled,
            eqsl_auto_contact_upload_enabled,
            lookup_my_callsign_history,
            lookup_super_check_partial,
            hide_earth,
            hamlib_rig_number,
            hamlib_rigctl_path,
            hamlib_com_port,
            hamlib_baud_rate,
            hamlib_server_ip,
            hamlib_server_port,
            hamlib_poll_interval,
            rig_name_override,
            sdr_url_m2,
            sdr_url_m3,
            sdr_url_m4,
            sdr_url_m5,
            sdr_url_m6,
            adif_log_folder,
            adif_log_update_frequency,
            qrz_callsign_lookup_log_first_name_only,
            cloud_auto_sync,
            cloud_last_synced_id,
            udp_forwarder_host,
            qrz_xml_url,
            qrz_logbook_url,
            cloud_api_url,
            eqsl_url,
            internet_check_url,
            dx_cluster_xml_url,
        }
    }
}
