using System.Reflection;
using System.Text;
using BriveDex;
using StandIn;
using static BriveDex.RegistrySettings;
using static StationMaster.Tests.TestHelpers;

namespace StationMaster.Tests
{
    public class ClusterTests
    {
        static Form1 NewForm()
        {
            new SQLDataLayer().InitiateDatabase();
            var form = new Form1();
            _ = form.Handle;
            // Mono's Invoke runs on the calling thread unless the control itself has a handle, and the
            // cluster readers invoke on these two: with handles their spots come to this thread in turn.
            _ = Field<RichTextBox>(form, "richTextBox1").Handle;
            _ = Field<RichTextBox>(form, "richTextBox3").Handle;
            return form;
        }

        /// <summary>
        /// Texts of the spot nodes under one band's node. A missing band node makes this throw, so
        /// tests call PopulateBandPlanBands before it.
        /// </summary>
        static string[] BandSpots(Form1 form, string band) =>
            Field<TreeView>(form, "treeView1").Nodes[band].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();

        [Fact]
        public void SpotLinesGoUnderTheirBandNewestFirstAndOwnCallToWhoSpottedMe()
        {
            using (var form = NewForm())
            {
                // my_callsign is private and is set by reflection. M0TST makes the second spot
                // line a spot of ourselves.
                typeof(Form1).GetField("my_callsign", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, "M0TST");
                Call(form, "PopulateBandPlanBands");
                // Opens the who-spotted-me window, which should then receive only the spots of our
                // own call.
                Call(form, "whoSpottedMeToolStripMenuItem_Click", null, EventArgs.Empty);
                string lines = "DX de G4XYZ:      14074.0  W1AW         loud signal                    1200Z\r\n"
                             + "DX de G4XYZ:      14200.0  M0TST        59 in London                   1201Z\r\n"
                             + "DX de K1ABC:       7150.0  W1AW         CW only                        1202Z\r\n";
                var cts = new CancellationTokenSource();
                // Feeds three fixed lines from memory instead of a network connection. The token
                // is only cancelled after the call returns.
                Call(form, "AsyncTelnetHandlerCluster1", "test", new StreamReader(new MemoryStream(Encoding.ASCII.GetBytes(lines))), cts.Token);
                cts.Cancel();

                // Newest first: M0TST (1201Z) is listed above W1AW (1200Z). Each node shows the
                // call with the frequency as given in the line.
                Assert.Equal(new[] { "M0TST (14200.0)", "W1AW (14074.0)" }, BandSpots(form, "20m"));
                Assert.Empty(BandSpots(form, "40m"));
                var wsme = Field<Form>(form, "wsmeForm");
                Assert.Contains("M0TST        59 in London", Field<RichTextBox>(wsme, "richTextBox1").Text);
                // The W1AW spots do not reach the who-spotted-me window.
                Assert.DoesNotContain("W1AW", Field<RichTextBox>(wsme, "richTextBox1").Text);
                wsme.Close();
            }
        }

        [Fact]
        public void OurSpotsGoThroughBothClustersAndComeBackAsSpots()
        {
            // Own ports for this test, HTTP 18391 and cluster 17391. They are stopped again in
            // finally.
            StandInServer.Start(18391, 17391);
            SaveSetting(SettingName.ham_cluster_host_and_port, "127.0.0.1:17391");
            SaveSetting(SettingName.ham_cluster_username, "M0TST");
            SaveSetting(SettingName.cb_cluster_host_and_port, "127.0.0.1:17391");
            SaveSetting(SettingName.cb_cluster_username, "M0TST/CB");
            var form = NewForm();
            try
            {
                Call(form, "PopulateBandPlanBands");
                Call(form, "DXClusterService");
                Call(form, "DXClusterService_2");
                // Queues one spot on each connection: 14250 should land under 20m and 27555 under
                // 11m.
                Field<List<string>>(form, "OurSpotList").Add("dx 14250 G9ABC loud");
                Field<List<string>>(form, "OurSpotList_11m").Add("dx 27555 26AB001 big signal");

                Assert.True(PumpUntil(() => BandSpots(form, "11m").Length == 1 && BandSpots(form, "20m").Length == 1));
                Assert.Equal("G9ABC (14250.0)", BandSpots(form, "20m")[0]);
                var items = Field<ListView>(form, "listViewTelnet").Items.Cast<ListViewItem>().ToList();
                // In listViewTelnet, sub-item 1 holds the spotter and sub-item 3 the spotted call.
                Assert.Contains(items, i => i.SubItems[1].Text == "M0TST" && i.SubItems[3].Text == "G9ABC");
                Assert.Contains(items, i => i.SubItems[1].Text == "M0TST/CB" && i.SubItems[3].Text == "26AB001");
            }
            finally
            {
                // Cancels the cluster readers before the server stops and the form is disposed.
                Field<List<CancellationTokenSource>>(form, "cancellationTokens").ForEach(c => c.Cancel());
                StandInServer.Stop();
                form.Dispose();
            }
        }

        [Fact]
        public void WrongClusterHostIsLoggedAndTheFormCarriesOn()
        {
            // Port 1 on the loopback address, where the connection attempt is expected to fail.
            SaveSetting(SettingName.ham_cluster_host_and_port, "127.0.0.1:1");
            using (var form = NewForm())
            {
                Call(form, "DXClusterService");
                // The failure is written to richTextBox1 instead of stopping the form.
                Assert.True(PumpUntil(() => Field<RichTextBox>(form, "richTextBox1").Text.Contains("ERROR: HAM Cluster 1 connection to '127.0.0.1:1' failed")));
            }
        }
    }
}
