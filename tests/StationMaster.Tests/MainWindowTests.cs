using System.Reflection;
using BriveDex;
using static BriveDex.RegistrySettings;
using static StationMaster.Tests.TestHelpers;

namespace StationMaster.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void OpenedWindowShowsTheLoggedContactAndTheNextSerial()
        {
            SaveSetting(SettingName.user_callsign, "M0TST");
            new SQLDataLayer().InitiateDatabase();
            var contact = new Contact { call = "G3MWX", freq = "7100", band = "40m", mode = "SSB", snt = "59", rcv = "57", TS = DateTime.UtcNow, DateIsSet = true };
            string id = new SQLDataLayer().DxlogNewContact(contact, false).Result;
            long count = new SQLDataLayer().LogCount();

            using (var form = new Form1())
            {
                var grid = Field<DataGridView>(form, "dataGridView2");
                var row = grid.Rows.Cast<DataGridViewRow>().Single(r => r.Cells["ID"].Value.ToString() == id);
                Assert.Equal("G3MWX", row.Cells["Call"].Value);
                Assert.Equal((count + 1).ToString("000"), Field<Label>(form, "labelQSOCounter").Text);
            }
        }
    }
}
