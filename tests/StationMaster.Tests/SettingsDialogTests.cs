/*
 * Checks that a single Settings dialog, shown modally again and again, reloads the stored settings
 * each time it opens, and that Save writes them back. OpenAndSave drives the modal dialog from a
 * WinForms timer. ShowDialog runs its own message loop, the timer ticks inside it, applies the
 * edit and clicks Save, and that click closes the dialog and returns control. A value stored
 * between two openings must show in the reopened dialog and survive its Save.
 */
using System.Reflection;
using BriveDex;
using static BriveDex.RegistrySettings;
using static StationMaster.Tests.TestHelpers;

namespace StationMaster.Tests
{
    public class SettingsDialogTests
    {
        [Fact]
        public void StoredValuesShowEachTimeTheDialogOpensAndSaveKeepsThem()
        {
            // Stored as the dialog shows them, so Save finds nothing that needs a restart.
            SaveSetting(SettingName.user_callsign, "M0TST");
            SaveSetting(SettingName.udp_server_port, 2333);
            SaveSetting(SettingName.xml_server_port, 3444);
            SaveSetting(SettingName.sdr_url, "http://127.0.0.1:8901/");
            SaveSetting(SettingName.dark_mode, "False");

            // Done before the dialog and its timer exist, so the timer ticks on this thread.
            BecomeUiThread();
            // One dialog opened again and again, as File > Settings does.
            var form = new Settings();
            // The first opening fills fields; choosing the FLRIG radio button must store rig_name
            // as "FLRig".
            OpenAndSave(form, () =>
            {
                Field<TextBox>(form, "textBoxOperatorName").Text = "Tess";
                Field<TextBox>(form, "textBoxOperatorCountry").Text = "England";
                Field<TextBox>(form, "textBoxGridSquare").Text = "IO91";
                Field<TextBox>(form, "textBoxCQZone").Text = "14";
                Field<TextBox>(form, "textBoxHAMClusterHostPort").Text = "127.0.0.1:7300";
                Field<CheckBox>(form, "checkBoxHidePSK").Checked = false;
                Field<RadioButton>(form, "radioButtonFLRIG").Checked = true;
                Field<RadioButton>(form, "radioButtonLOG").Checked = true;
            });

            Assert.Equal("FLRig", GetSetting(SettingName.rig_name));
            // Stored after the dialog was made, as File > connect with the cloud does.
            SaveSetting(SettingName.cloud_api_key, "stored-later");
            // The second opening makes no edits, so every value it shows had to come back from the
            // stored settings.
            OpenAndSave(form, () => { });
            Assert.Equal("stored-later", Field<TextBox>(form, "textBoxCloudApiKey").Text);
            Assert.Equal("stored-later", GetSetting(SettingName.cloud_api_key));
            Assert.Equal("Tess", Field<TextBox>(form, "textBoxOperatorName").Text);
            // "England" was typed but "ENGLAND" comes back, so the country is uppercased on the
            // way through save or load.
            Assert.Equal("ENGLAND", Field<TextBox>(form, "textBoxOperatorCountry").Text);
            Assert.Equal("IO91", Field<TextBox>(form, "textBoxGridSquare").Text);
            Assert.Equal("14", Field<TextBox>(form, "textBoxCQZone").Text);
            Assert.Equal("127.0.0.1:7300", Field<TextBox>(form, "textBoxHAMClusterHostPort").Text);
            Assert.False(Field<CheckBox>(form, "checkBoxHidePSK").Checked);
            Assert.True(Field<CheckBox>(form, "checkBoxHideFB").Checked);
            Assert.True(Field<RadioButton>(form, "radioButtonFLRIG").Checked);
            Assert.True(Field<RadioButton>(form, "radioButtonLOG").Checked);
        }

        /// <summary>Opens the dialog modally, runs the edit once it shows, then clicks Save.</summary>
        static void OpenAndSave(Settings form, Action edit)
        {
            // The 100 ms delay lets ShowDialog show the form before the edit runs.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // Stopped first so the edit and the click happen once per opening.
                timer.Stop();
                edit();
                Field<Button>(form, "button2").PerformClick();
            };
            timer.Start();
            // Blocks until the Save click closes the dialog; if Save did not close it, the test
            // would never return.
            form.ShowDialog();
        }
    }
}
