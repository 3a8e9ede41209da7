using System.Reflection;
using BriveDex;
using static BriveDex.RegistrySettings;
using static StationMaster.Tests.TestHelpers;

namespace StationMaster.Tests
{
    public class SettingsDialogTests
    {
        [Fact]
        public void SavedValuesShowWhenTheDialogOpensAgain()
        {
            // Stored as the dialog shows them, so Save finds nothing that needs a restart.
            SaveSetting(SettingName.user_callsign, "M0TST");
            SaveSetting(SettingName.udp_server_port, 2333);
            SaveSetting(SettingName.xml_server_port, 3444);
            SaveSetting(SettingName.sdr_url, "http://127.0.0.1:8901/");
            SaveSetting(SettingName.dark_mode, "False");

            var form = new Settings();
            form.Show();
            Field<TextBox>(form, "textBoxOperatorName").Text = "Tess";
            Field<TextBox>(form, "textBoxOperatorCountry").Text = "England";
            Field<TextBox>(form, "textBoxGridSquare").Text = "IO91";
            Field<TextBox>(form, "textBoxCQZone").Text = "14";
            Field<TextBox>(form, "textBoxHAMClusterHostPort").Text = "127.0.0.1:7300";
            Field<CheckBox>(form, "checkBoxHidePSK").Checked = false;
            Field<RadioButton>(form, "radioButtonFLRIG").Checked = true;
            Field<RadioButton>(form, "radioButtonLOG").Checked = true;
            Field<Button>(form, "button2").PerformClick();

            Assert.False(form.Visible);
            Assert.Equal("FLRig", GetSetting(SettingName.rig_name));
            var again = new Settings();
            Assert.Equal("Tess", Field<TextBox>(again, "textBoxOperatorName").Text);
            Assert.Equal("ENGLAND", Field<TextBox>(again, "textBoxOperatorCountry").Text);
            Assert.Equal("IO91", Field<TextBox>(again, "textBoxGridSquare").Text);
            Assert.Equal("14", Field<TextBox>(again, "textBoxCQZone").Text);
            Assert.Equal("127.0.0.1:7300", Field<TextBox>(again, "textBoxHAMClusterHostPort").Text);
            Assert.False(Field<CheckBox>(again, "checkBoxHidePSK").Checked);
            Assert.True(Field<CheckBox>(again, "checkBoxHideFB").Checked);
            Assert.True(Field<RadioButton>(again, "radioButtonFLRIG").Checked);
            Assert.True(Field<RadioButton>(again, "radioButtonLOG").Checked);
        }
    }
}
