#nullable disable

using System;
using System.Windows.Forms;

namespace BriveDex
{
    partial class Settings
    {
        private void button2_Click(object sender, EventArgs e)
        {
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.adif_log_folder, textBoxADIFFOLDER.Text.Trim());

            var selectedItem = comboBox1.SelectedItem;
            var selectedvalue = (selectedItem as ComboboxItem).Text.ToString();

            if (selectedvalue != active_log_file_name)
            {
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.log_file_name, selectedvalue + ".db");
                RestartRequired = true;
            }

            if (textBoxADIFforwarderPort.Text.Length > 0)
            {
                if (textBoxADIFforwarderPort.Text == textBoxUDPPort.Text || textBoxADIFforwarderPort.Text == textBoxXMLPort.Text)
                {
                    MessageBox.Show("ADIF Forward port cannot be the same as a server port.");
                    return;
                }
            }

            if (textBoxXMLforwarderPort.Text.Length > 0)
            {
                if (textBoxXMLforwarderPort.Text == textBoxUDPPort.Text || textBoxXMLforwarderPort.Text == textBoxXMLPort.Text)
                {
                    MessageBox.Show("XML Forward port cannot be the same as a server port.");
                    return;
                }
            }

            int active_tab = -1;
            if (radioButtonNONE.Checked)
                active_tab = int.Parse(radioButtonNONE.Tag.ToString());

            if (radioButtonQRZ.Checked)
                active_tab = int.Parse(radioButtonQRZ.Tag.ToString());

            if (radioButtonMAP.Checked)
                active_tab = int.Parse(radioButtonMAP.Tag.ToString());

            if (radioButtonLOG.Checked)
                active_tab = int.Parse(radioButtonLOG.Tag.ToString());

            RegistrySettings.SaveSetting(RegistrySettings.SettingName.tab_for_go, active_tab);

            if ((RegistrySettings.GetSetting(RegistrySettings.SettingName.user_callsign) ?? "False").ToString() != textBoxCallsign.Text.ToUpper().Trim())
                RestartRequired = true;

            if ((RegistrySettings.GetSetting(RegistrySettings.SettingName.udp_server_port) ?? "").ToString() != textBoxUDPPort.Text.ToUpper().Trim())
                RestartRequired = true;

            if ((RegistrySettings.GetSetting(RegistrySettings.SettingName.xml_server_port) ?? "").ToString() != textBoxXMLPort.Text.ToUpper().Trim())
                RestartRequired = true;

            if (radioButtonFLRIG.Checked)
            {
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.rig_name, "FLRig");
            }
            else if (radioButtonHAMLIB.Checked)
            {
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.rig_name, "HamLib");
            }
            else if (radioButtonORIG1.Checked)
            {
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.rig_name, "OmniRig1");
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.omnirig_rig_number, "1");
            }
            else if (radioButtonORIG2.Checked)
            {
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.rig_name, "OmniRig1");
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.omnirig_rig_number, "2");
            }
            else if (radioButtonTCI.Checked)
            {
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.rig_name, "TCI");
            }
            else
            {
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.rig_name, "OmniRig1");
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.omnirig_rig_number, "1");
            }


            if (radioButtonHAMLIB.Checked || radioButtonTCI.Checked)
            {
                if (textBoxHAMLIB_SERVERIP.Text.Length == 0)
                {
                    MessageBox.Show("Please enter a valid Server IP");
                    return;
                }
                else
                {
                    RegistrySettings.SaveSetting(RegistrySettings.SettingName.hamlib_server_ip, textBoxHAMLIB_SERVERIP.Text.Trim());
                }

                if (textBoxHAMLIB_SERVER_PORT.Text.Length == 0 || !Int32.TryParse(textBoxHAMLIB_SERVER_PORT.Text, out int hamlib_port))
                {
                    MessageBox.Show("Please enter a valid Server Port");
                    return;
                }
                else
                {
                   RegistrySettings.SaveSetting(RegistrySettings.SettingName.hamlib_server_port, textBoxHAMLIB_SERVER_PORT.Text.Trim());
                }

                if (textBoxHAMLIBPOLLInterval.Text.Length == 0 || !Int32.TryParse(textBoxHAMLIBPOLLInterval.Text, out int pollinterval) || pollinterval < 500 || pollinterval > 5000)
                {
                    MessageBox.Show("Please enter a valid Poll Interval between 500 and 5000");
                    return;
                }
                else
                {
                    RegistrySettings.SaveSetting(RegistrySettings.SettingName.hamlib_poll_interval, textBoxHAMLIBPOLLInterval.Text.Trim());
                }
            }

            RegistrySettings.SaveSetting(RegistrySettings.SettingName.ham_cluster_host_and_port, textBoxHAMClusterHostPort.Text.Trim());
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.ham_cluster_username, textBoxHAMClusterUSERNAME.Text.Trim());

            RegistrySettings.SaveSetting(RegistrySettings.SettingName.cb_cluster_host_and_port, textBox11mClusterHostPort.Text.Trim());
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.cb_cluster_username, textBox11mClusterUSERNAME.Text.Trim());

            RegistrySettings.SaveSetting(RegistrySettings.SettingName.eqsl_username, textBoxEQSLUSERNAME.Text.Trim());
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.eqsl_password, textBoxEQSLPASSWORD.Text.Trim());
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.eqsl_auto_contact_upload_enabled, checkBoxEnableEQSLAutoUpload.Checked);


            RegistrySettings.SaveSetting(RegistrySettings.SettingName.cloud_api_key, textBoxCloudApiKey.Text.Trim());

            RegistrySettings.SaveSetting(RegistrySettings.SettingName.qrz_api_key, textBoxQrzApiKey.Text.Trim());
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.qrz_auto_contact_upload_enabled, checkBoxEnableQrzAutoUpload.Checked);

            RegistrySettings.SaveSetting(RegistrySettings.SettingName.qrz_username, textBoxQRZUserName.Text.Trim());
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.qrz_password, textBoxQRZPassword.Text.Trim());
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.qrz_callsign_lookup_enabled, checkBoxEnableQrzCallsignLookup.Checked);
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.qrz_callsign_lookup_log_first_name_only, checkBoxQZRLOGFIRSTNAMEONLY.Checked);


            RegistrySettings.SaveSetting(RegistrySettings.SettingName.user_callsign, textBoxCallsign.Text.ToUpper().Replace(" ", "").Replace("-", "").Trim());
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.user_name, textBoxOperatorName.Text.Trim());
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.user_country, textBoxOperatorCountry.Text.ToUpper().Trim());
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.contest_id, textBoxContestID.Text.ToUpper().Trim());
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.user_ituzone, textBoxITUZone.Text.Trim());
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.user_cqzone, textBoxCQZone.Text.Trim());
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.user_gridsquare, textBoxGridSquare.Text.Trim());
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.user_power, textBoxPowerLevel.Text.Trim());


            RegistrySettings.SaveSetting(RegistrySettings.SettingName.rig_control_limp_mode, false);

            if (checkBoxDarkMode.Checked != bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.dark_mode) ?? "True").ToString()))
                RestartRequired = true;

            RegistrySettings.SaveSetting(RegistrySettings.SettingName.lookup_my_callsign_history, checkBoxMyLogHistory.Checked);
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.lookup_super_check_partial, checkBoxSuperCheckPartial.Checked);
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.dark_mode, checkBoxDarkMode.Checked);
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.cloud_auto_sync, checkBoxCLOUD_AUTO_SYNC.Checked);

            RegistrySettings.SaveSetting(RegistrySettings.SettingName.dual_fvo_lock, checkBoxDualVFOLock.Checked);

            RegistrySettings.SaveSetting(RegistrySettings.SettingName.log_cat_power, checkBoxLOGCATPOWER.Checked);

            RegistrySettings.SaveSetting(RegistrySettings.SettingName.show_clock_1, checkBoxSHOWCLOCK1.Checked);
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.show_clock_2, checkBoxSHOWCLOCK2.Checked);

            RegistrySettings.SaveSetting(RegistrySettings.SettingName.enable_xml_server, checkBoxXMLserverEnable.Checked);
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.enable_adif_server, checkBoxADIFserverEnable.Checked);

            RegistrySettings.SaveSetting(RegistrySettings.SettingName.enable_xml_forwarder, checkBoxXMLforwarderEnable.Checked);
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.enable_adif_forwarder, checkBoxADIFforwarderEnable.Checked);

            if (checkBoxSMETER.Checked != bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.digital_s_meter) ?? "False").ToString()))
                RestartRequired = true;

            if (checkBoxPOWERMETER.Checked != bool.Parse((RegistrySettings.GetSetting(RegistrySettings.SettingName.digital_power_meter) ?? "False").ToString()))
                RestartRequired = true;

            RegistrySettings.SaveSetting(RegistrySettings.SettingName.digital_s_meter, checkBoxSMETER.Checked);
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.digital_power_meter, checkBoxPOWERMETER.Checked);


            if (comboBoxSOUNDTransmit.SelectedIndex > -1)
            {
                var transmitsel = (comboBoxSOUNDTransmit.SelectedItem as ComboboxItem).Value.ToString();
                if (!string.IsNullOrEmpty(transmitsel) && transmitsel.Length > 0)
                {
                    RegistrySettings.SaveSetting(RegistrySettings.SettingName.sound_transmit, transmitsel);
                }
            }
            else
            {
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.sound_transmit, "");
            }


            if (comboBoxSOUNDSource.SelectedIndex > -1)
            {
                var recvsel = (comboBoxSOUNDSource.SelectedItem as ComboboxItem).Value.ToString();
                if (!string.IsNullOrEmpty(recvsel) && recvsel.Length > 0)
                {
                    RegistrySettings.SaveSetting(RegistrySettings.SettingName.sound_source, recvsel);
                }
            }
            else
            {
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.sound_source, "");
            }

            if (comboBoxAudioSPECTRUMSource.SelectedIndex > -1)
            {
                var specsel = (comboBoxAudioSPECTRUMSource.SelectedItem as ComboboxItem).Value.ToString();
                if (!string.IsNullOrEmpty(specsel) && specsel.Length > 0)
                {
                    RegistrySettings.SaveSetting(RegistrySettings.SettingName.spectrum_sound_source, specsel);
                }
            }
            else
            {
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.spectrum_sound_source, "");
            }


            if (int.TryParse(textBoxUDPPort.Text.ToUpper().Trim(), out int adif_udp_port))
            {
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.udp_server_port, adif_udp_port);
            }
            else
            {
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.udp_server_port, 2333);
            }

            if (int.TryParse(textBoxXMLPort.Text.ToUpper().Trim(), out int xml_adif_udp_port))
            {
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.xml_server_port, xml_adif_udp_port);
            }
            else
            {
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.xml_server_port, 3444);
            }


            if (int.TryParse(textBoxADIFforwarderPort.Text.ToUpper().Trim(), out int ADIFforwarderPort))
            {
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.udp_forwarder_port, ADIFforwarderPort);
            }
            else
            {
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.udp_forwarder_port, 3333);
            }


            if (int.TryParse(textBoxXMLforwarderPort.Text.ToUpper().Trim(), out int XMLforwarderPort))
            {
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.xml_forwarder_port, XMLforwarderPort);
            }
            else
            {
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.xml_forwarder_port, 4444);
            }


            if ((RegistrySettings.GetSetting(RegistrySettings.SettingName.sdr_url) ?? "False").ToString() != textBoxDefaultSrd.Text)
                RestartRequired = true;

            if (!textBoxDefaultSrd.Text.Contains("http"))
                textBoxDefaultSrd.Text = "http://hackgreensdr.org:8901/";

            RegistrySettings.SaveSetting(RegistrySettings.SettingName.sdr_url, textBoxDefaultSrd.Text.Trim());

            RegistrySettings.SaveSetting(RegistrySettings.SettingName.sdr_auto_start, checkBoxStartSrdAuto.Checked);
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.sdr_auto_change_freq, checkBoxAutoChangeSdrFreq.Checked);
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.sdr_auto_mute, checkBoxAutoMute.Checked);
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.sdr_auto_mute_browser, checkBoxAutoMuteMode2.Checked);
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.monitor_ptt, "True");


            RegistrySettings.SaveSetting(RegistrySettings.SettingName.hide_discord, checkBoxHideDiscord.Checked);
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.hide_fb, checkBoxHideFB.Checked);
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.hide_whatsapp, checkBoxHideWhatsAPP.Checked);
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.hide_telegram, checkBoxHideTelegram.Checked);
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.hide_earth, checkBoxHideEarth.Checked);
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.hide_lightning, checkBoxHideLIGHTNING.Checked);
            RegistrySettings.SaveSetting(RegistrySettings.SettingName.hide_psk, checkBoxHidePSK.Checked);

            if (RegistrySettings.GetSetting(RegistrySettings.SettingName.first_load) == null)
            {
                RegistrySettings.SaveSetting(RegistrySettings.SettingName.first_load, DateTime.Now.ToShortDateString());
            }

            if (textBoxOperatorName.Text.Length < 2)
            {
                MessageBox.Show("Operator Name Required!");
                return;
            }

            if (textBoxOperatorCountry.Text.Length < 2)
            {
                MessageBox.Show("Operator Country Required!");
                return;
            }

            if (textBoxCallsign.Text.Length < 2)
            {
                MessageBox.Show("Please provide a Callsign", Application.ProductName);
                return;
            }

            if (textBoxRIGNAME_OVERRIDE.Text.Trim().Length > 0)
            {
                if (textBoxRIGNAME_OVERRIDE.Text.Trim().Length < 4 || textBoxRIGNAME_OVERRIDE.Text.Trim().Length > 10)
                {
                    MessageBox.Show("Rig Name Override must be between 4 and 10 characters (or empty)", Application.ProductName);
                    return;
                }
            }

            RegistrySettings.SaveSetting(RegistrySettings.SettingName.rig_name_override, textBoxRIGNAME_OVERRIDE.Text.Trim().ToUpper());

            Close();

            if (RestartRequired)
            {
                System.Windows.Forms.Application.Restart();
                Environment.Exit(0);
            }
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            textBoxDefaultSrd.Text = "http://hackgreensdr.org:8901/";
        }

        private void checkBoxRigControlEnabled_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Open a URL in the browser.
        /// </summary>
        private void OpenUrl(string url)
        {
            try
            {
                System.Diagnostics.Process.Start(url);
            }
            catch
            {
                if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
                {
                    url = url.Replace("&", "^&");
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("cmd", $"/c start {url}") { CreateNoWindow = true });
                }
                else if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Linux))
                {
                    System.Diagnostics.Process.Start("xdg-open", url);
                }
                else if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX))
                {
                    System.Diagnostics.Process.Start("open", url);
                }
                else
                {
                    throw;
                }
            }
        }

        private void textBoxPowerLevel_TextChanged(object sender, EventArgs e)
        {

        }

        private void linkLabel5_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show("This callsign will be used for logging when outside of Amateur bands (E.G: 27MHz or 446MHz)", Application.ProductName);

        }

        private void linkLabel6_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show("Leave empty if you're not a licenced Amateur, use the Non Amateur Callsign box below.", Application.ProductName);

        }

        private void linkLabel7_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show("Some radios don't like it when Station Master constantly monitors for the frequency, tick this to limit the communication between Station Master and your radio. Only do this if you find you can't control your radio manually when using station master.", Application.ProductName);

        }

        private void linkLabel10_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show("How many hours + or - your computer clock is from UTC (GMT), e.g British Summer Time is +1 so enter +1", Application.ProductName);

        }

        private void textBoxQrzApiKey_MouseEnter(object sender, EventArgs e)
        {
            textBoxQrzApiKey.PasswordChar = '\0';
        }

        private void textBoxQrzApiKey_MouseLeave(object sender, EventArgs e)
        {
            textBoxQrzApiKey.PasswordChar = '*';
        }

        private void linkLabel11_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show("If ticked, Station Master will automatically launch when you boot your computer, allowing the gathering of updates and cluster information.", Application.ProductName);
        }

        private void comboBoxRigs_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void linkLabel14_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show("When enabled, Station Master will monitor to check if your have the PTT pressed (or are transmitting digi mode data), you will show as 'TXING' on Station Master Cloud (if cloud connected). This option will be enabled automatically if you enable 'Auto Mute WEB SDR'.", Application.ProductName);
        }

        private void checkBoxMonitorPTT_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void comboBoxRigs_SelectedValueChanged(object sender, EventArgs e)
        {
        }

        private void button1_Click_1(object sender, EventArgs e)
        {
            Close();
        }

        private void textBoxCloudApiKey_MouseEnter(object sender, EventArgs e)
        {
            textBoxCloudApiKey.PasswordChar = '\0';
        }

        private void textBoxCloudApiKey_MouseLeave(object sender, EventArgs e)
        {
            textBoxCloudApiKey.PasswordChar = '*';
        }

        private void textBoxQRZPassword_MouseEnter(object sender, EventArgs e)
        {
            textBoxQRZPassword.PasswordChar = '\0';
        }

        private void textBoxQRZPassword_MouseLeave(object sender, EventArgs e)
        {
            textBoxQRZPassword.PasswordChar = '*';
        }

        private void linkLabel14_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OpenUrl("http://websdr.org/");
        }

        private void linkLabel15_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show("This is normally set for you when you `connect to cloud`, but you can set it manually if you have more than one cloud account.", Application.ProductName);
        }

        private void linkLabel6_LinkClicked_3(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show("This power setting will be used in your log if `Log CAT Power` is NOT ticked. Logs ariving from 3rd party programs will use the power setting provided by those programs.", Application.ProductName);

        }

        private void linkLabel5_LinkClicked_2(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show("Used to lookup Name and other station details.", Application.ProductName);
        }

        private void linkLabel16_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show("When ticked, a signal meter and or TX power reading will display on the main window to the right of th SDR button, it will show the signal reading from your radio, it may work on ICOM IC- or Yaesu FT- radios. Please let me know via the Discord group either way.\n\nLeave this unticked and power cycle your radio if it causes the program to crash or VFO tracking stops working correctly.\n\nNot working on Yaesu DX10 ot DX101 ? Try setting your Radio and OmniRig's CAT baud rate to 19200bps;", Application.ProductName);
        }

        private void linkLabel14_LinkClicked_2(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OpenUrl("http://websdr.org/");
        }

        private void linkLabel1_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
        {
            textBoxDefaultSrd.Text = (RegistrySettings.GetSetting(RegistrySettings.SettingName.sdr_url) ?? "http://hackgreensdr.org:8901/").ToString();
        }

        private void linkLabel2_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OpenUrl("https://www.mapability.com/ei8ic/maps/ituzone.php");
        }

        private void linkLabel3_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OpenUrl("https://www.mapability.com/ei8ic/maps/CQ_Zones_01.png");
        }

        private void linkLabel4_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OpenUrl("https://levinecentral.com/ham/grid_square.php?Call=" + Uri.EscapeDataString(textBoxCallsign.Text.ToUpper().Trim()));
        }

        private void linkLabel13_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show("Enter a new file name to start a new log such as for a contest. The default log is dx_log.db so enter that to return to the default log afterwards.", Application.ProductName);
        }

        private void linkLabel10_LinkClicked_2(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                var url = new Uri("https://downloads.example/OmniRigSetup.exe");
                var path = AppDomain.CurrentDomain.BaseDirectory + "/OmniRigSetup.exe";
                using (var client = new System.Net.WebClient())
                {
                    client.DownloadFile(url, path);
                    System.Diagnostics.Process.Start(path);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error launching OmniRig Installer, " + ex.Message);
            }
        }

        private void linkLabel11_LinkClicked_2(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                var startInfo = new System.Diagnostics.ProcessStartInfo
                {
                    FileName = "C:\\Program Files (x86)\\Afreet\\OmniRig\\OmniRig.exe",
                    WorkingDirectory = "C:\\Program Files (x86)\\Afreet\\OmniRig\\"
                };
                System.Diagnostics.Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                linkLabel10_LinkClicked_2(sender, e);
            }
        }

        private void linkLabel12_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show("Set to 2333 if using WSJT-X, 2339 if using JTDX. You can also configure LOG4OM (and other programs) to send ADIF format contacts to this port.\n\nLogs sent to this port will show in your general logging tab and will also be sent to Station Master Cloud (if you are cloud connected).", Application.ProductName);
        }

        private void linkLabel9_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show("Only for subscribers of QRZ XML Data, find the api key (in qrz) by clicking 'My Logbook' then 'settings' (top right).", Application.ProductName);
        }

        private void linkLabel8_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show("Leave this as DX unless you are currently taking part in a contest. (full contest support will be added in time, this is a work around.)", Application.ProductName);
        }

        private void linkLabel7_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show("When ticked, Station Master will try to keep VFO A and B on the same frequency. You may still need to set the mode for VFO B when changing bands.", Application.ProductName);
        }

        private void linkLabel17_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show("Default value is 3444 but you can change that to whatever you like. This port will receive contacts (sent in XML format) from Ham Raido Deluxe and N1MM+", Application.ProductName);
        }

        private void linkLabel18_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show("When ticked, every contact logged (excluding imported) to the Station Master Desktop database will be broadcast out to the selected UDP port in ADIF format for other programs to receive.", Application.ProductName);
        }

        private void linkLabel19_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MessageBox.Show("When ticked, every contact logged (excluding imported) to the Station Master Desktop database will be broadcast out to the selected UDP port in XML format for other programs to receive.", Application.ProductName);
        }

        private void button3_Click(object sender, EventArgs e)
        {
            // Save restarts the program once everything is saved; after a failed check the restart
            // waits for the next save.
            RestartRequired = true;
            button2_Click(null, null);
        }

        private void groupBox13_Enter(object sender, EventArgs e)
        {

        }

        private void linkLabel21_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

        }
    }
}
