/*
 * Opens the main form and checks what a user sees: the logged contact and next serial on load, the
 * callsign lookup on Enter with its colour, the tab buttons, the credits and clock timers after
 * closing, and the first Web SDR toggle. Controls and private handlers are reached by name through
 * the test helpers. Waits go through PumpUntil so the form's messages are processed.
 */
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
            // .Result waits for the insert, because this test is synchronous.
            string id = new SQLDataLayer().DxlogNewContact(contact, false).Result;
            long count = new SQLDataLayer().LogCount();

            // Constructing the form is enough to fill the grid and counter; no reload or handle is
            // needed.
            using (var form = new Form1())
            {
                var grid = Field<DataGridView>(form, "dataGridView2");
                var row = grid.Rows.Cast<DataGridViewRow>().Single(r => r.Cells["ID"].Value.ToString() == id);
                Assert.Equal("G3MWX", row.Cells["Call"].Value);
                // The next serial is one past the count, in three digits: 41 contacts give 042.
                Assert.Equal((count + 1).ToString("000"), Field<Label>(form, "labelQSOCounter").Text);
            }
        }

        [Fact]
        public void EnterOnAWorkedCallsignListsItsContactsAndColoursIt()
        {
            // QRZ lookup is off, so Enter does not query QRZ.
            SaveSetting(SettingName.qrz_callsign_lookup_enabled, false);
            new SQLDataLayer().InitiateDatabase();
            new SQLDataLayer().DxlogNewContact(new Contact { call = "G4ENT", freq = "14074", band = "20m", mode = "FT8", snt = "-5", rcv = "-7", TS = DateTime.UtcNow, DateIsSet = true }, false).Wait();

            using (var form = new Form1())
            {
                _ = form.Handle;
                var call = Field<TextBox>(form, "textBoxCalLSign");
                var grid = Field<DataGridView>(form, "dataGridView1");
                Field<TextBox>(form, "textBoxFreq").Text = "14074";
                // Lower case with a space still finds the stored call, as the grid's first row
                // shows.
                call.Text = "g4 ent";
                Call(form, "textBoxCalLSign_KeyUp", call, new KeyEventArgs(Keys.Enter));

                // The cloud_id column appears once the search result has been bound to the grid.
                Assert.True(PumpUntil(() => grid.Columns.Contains("cloud_id")));
                Assert.Equal("G4ENT", grid.Rows[0].Cells["Call"].Value);
                Assert.NotNull(grid.Rows[0].Cells["ID"].Value);
                // Red means the call was worked on the current frequency's band, with 14074 kHz in
                // 20m.
                Assert.Equal(Color.Red, call.ForeColor);

                // Worked, but not on 40m.
                Field<TextBox>(form, "textBoxFreq").Text = "7074";
                Call(form, "textBoxCalLSign_KeyUp", call, new KeyEventArgs(Keys.Enter));
                Assert.Equal(Color.Purple, call.ForeColor);
            }
        }

        [Fact]
        public void EachPageHasATabButtonThatSelectsIt()
        {
            using (var form = new Form1())
            {
                var tabs = Field<TabControl>(form, "tabControl");
                var buttons = Field<FlowLayoutPanel>(form, "flowLayoutPanelTABS").Controls.OfType<Button>().ToList();
                foreach (string page in new[] { "QRZ", "Cloud", "General Logging", "Map", "DX Cluster", "Web SDR", "SSTV" })
                {
                    // Each button's text equals the text of the page it selects; OnClick is
                    // protected, so it is invoked by name to act as a click.
                    Call(buttons.Single(b => b.Text == page), "OnClick", EventArgs.Empty);
                    Assert.Equal(page, tabs.SelectedTab.Text);
                }
            }
        }

        [Fact]
        public void CreditsClosedBeforeTheScrollEndsAndAClosedClockStopTheirTimers()
        {
            var credits = new CreditsForm(new List<string> { "Station Master" });
            credits.Show();
            credits.Close();
            // Closed before the scroll ends, the credits must not leave their timer running.
            Assert.False(Field<System.Windows.Forms.Timer>(credits, "_timer").Enabled);

            var clock = new ClockForm();
            clock.Show();
            clock.Close();
            Assert.False(Field<System.Windows.Forms.Timer>(clock, "timer").Enabled);
        }

        [Fact]
        public void FirstSdrToggleLoadsThePageThenTunesIt()
        {
            BecomeUiThread(); // the page's load is reported through this thread's message loop
            using (var form = new Form1())
            {
                _ = form.Handle;
                Field<TextBox>(form, "textBoxFreq").Text = "14200";
                var toggle = Field<Button>(form, "button3");
                // On the first click the page is loaded, and the toggle's text changes once
                // loading has been reported.
                Call(form, "button3_Click_1", toggle, EventArgs.Empty);

                Assert.True(PumpUntil(() => toggle.Text == "TOGGLE WEB SDR"));
                Assert.True(Field<bool>(form, "sdr_playing"));
                // The tuning step writes the frequency from the text box into the log box.
                Assert.Contains("Set SDR freq to 14200", Field<RichTextBox>(form, "richTextBox1").Text);
            }
        }
    }
}
