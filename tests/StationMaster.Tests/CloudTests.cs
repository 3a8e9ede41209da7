using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using BriveDex;
using StandIn;
using StationMaster.Interfaces;
using static BriveDex.RegistrySettings;
using static StationMaster.Tests.TestHelpers;

namespace StationMaster.Tests
{
    public class CloudTests : IDisposable
    {
        const string Key = "standin-cloud-key-0001"; // the stand-in's account for M1ABC
        /// <summary>
        /// Must match the HTTP port passed to StandInServer.Start in the constructor, since every
        /// URL setting is built from this.
        /// </summary>
        const string Url = "http://127.0.0.1:18585";

        /// <summary>
        /// Answers the program's modal dialogs from a background timer, again on every tick until they
        /// close: message boxes with Yes or OK (their captions are kept), any other dialog with fill.
        /// </summary>
        sealed class Dialogs : IDisposable
        {
            /// <summary>
            /// Each message box's caption, recorded once, in the order the boxes were first seen.
            /// </summary>
            public readonly List<string> Captions = new List<string>();
            /// <summary>
            /// The timer revisits a box on every tick until it closes, so this set stops the same
            /// box from being recorded twice.
            /// </summary>
            readonly HashSet<Form> seen = new HashSet<Form>();
            /// <summary>
            /// A System.Threading.Timer fires on pool threads, so its callback only reads OpenForms
            /// and hands each form's work to that form's own thread with BeginInvoke.
            /// </summary>
            readonly System.Threading.Timer timer;

            public Dialogs(Action<Form> fill = null)
            {
                timer = new System.Threading.Timer(_ =>
                {
                    Form[] open;
                    // The open-forms list can change while it is enumerated from a pool thread. A
                    // tick that hits that case is skipped, and the next tick 200 ms later tries
                    // again.
                    try { open = Application.OpenForms.Cast<Form>().ToArray(); } catch (InvalidOperationException) { return; }
                    // BeginInvoke needs a created handle, and only a visible modal form is waiting
                    // for an answer.
                    foreach (Form f in open.Where(f => f.Modal && f.Visible && f.IsHandleCreated))
                    {
                        f.BeginInvoke(new Action(() =>
                        {
                            // The form may have closed between the tick that queued this call and
                            // the call running.
                            if (f.IsDisposed || !f.Visible) return;
                            // Message boxes are told apart by their class name. Any other dialog
                            // is handed to fill on every tick while it stays open, so fill must be
                            // safe to repeat.
                            if (f.GetType().Name != "MessageBoxForm") { fill?.Invoke(f); return; }
                            lock (Captions) if (seen.Add(f)) Captions.Add(f.Text);
                            // A Yes button wins over OK, and the "&" mnemonic is dropped so "&Yes"
                            // matches. A box with neither button is left open.
                            var buttons = f.Controls.OfType<Button>().ToList();
                            (buttons.FirstOrDefault(b => b.Text.Replace("&", "") == "Yes") ?? buttons.FirstOrDefault(b => b.Text == "OK"))?.PerformClick();
                        }));
                    }
                }, null, 200, 200);
            }

            /// <summary>
            /// Only stops further ticks. A tick already running, or a BeginInvoke already queued,
            /// may still act after this.
            /// </summary>
            public void Dispose() => timer.Dispose();
        }

        public CloudTests()
        {
            // As under Application.Run: the forms' awaits come back to this thread, run by PumpUntil.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            BecomeUiThread();
            // HTTP on 18585 and the DX cluster on 17585. Dispose stops both again, so each test
            // gets a fresh listener on the same ports.
            StandInServer.Start(18585, 17585);
            // Cloud.Qsos is static and outlives each test, so earlier uploads are cleared and
            // InCloud sees only this test's QSOs.
            lock (Cloud.Qsos) Cloud.Qsos.Clear();
            // M1ABC is the account that Key belongs to. Contacts and rig reports below use the
            // same callsign.
            SaveSetting(SettingName.user_callsign, "M1ABC");
            SaveSetting(SettingName.cloud_api_url, Url);
            SaveSetting(SettingName.eqsl_url, Url + "/qslcard/importADIF.cfm");
            SaveSetting(SettingName.internet_check_url, Url + "/online");
            SaveSetting(SettingName.cloud_api_key, Key);
            // The heartbeat test sets this to false. It is reset here and in Dispose so every
            // other test starts online.
            Program.internetAvailable = true;
            new SQLDataLayer().InitiateDatabase();
        }

        public void Dispose()
        {
            StandInServer.Stop();
            SaveSetting(SettingName.cloud_api_key, "");
            SaveSetting(SettingName.eqsl_username, ""); // no eQSL upload of contacts logged later
            Program.internetAvailable = true;
        }

        /// <summary>Runs the program's async code on the pool, away from this thread's message loop.</summary>
        static T Off<T>(Func<Task<T>> work) => Task.Run(work).Result;

        /// <summary>
        /// Inserts a 20m FT8 contact stamped now for M1ABC. The returned string is what the tests
        /// use as the local row's ID, for example to pick its grid row in SelectOnly.
        /// </summary>
        static string NewContact(string call)
        {
            var contact = new Contact { call = call, freq = "14074", band = "20m", mode = "FT8", snt = "-5", rcv = "-7", TS = DateTime.UtcNow, DateIsSet = true, station_callsign = "M1ABC" };
            return Off(() => new SQLDataLayer().DxlogNewContact(contact, false));
        }

        /// <summary>
        /// Uploads the contact's fields directly. The tests treat the result as the cloud id, and
        /// expect null when the upload is refused.
        /// </summary>
        static string ToCloud(Contact contact) => Off(() => SMCloudAPI.AddAdifToSMCloudAsync(SQLDataLayer.ConvertLogToDict(contact)));

        /// <summary>
        /// The upload returns a plain Task, so it is wrapped in a lambda that returns 0 to fit
        /// Off's Task&lt;T&gt;.
        /// </summary>
        static void UploadToEqsl(string id) => Off(async () => { await StationMaster.Classes.Eqsl.UploadContactById(id); return 0; });

        /// <summary>Runs the message loop until the form's task is done.</summary>
        static void Wait(object task) => Assert.True(PumpUntil(() => ((Task)task).IsCompleted, 20));

        static Cloud.Qso InCloud(string call)
        {
            lock (Cloud.Qsos) return Cloud.Qsos.Values.FirstOrDefault(q => q.Fields["Call"] == call);
        }

        static int LocalCount(string call) => new SQLDataLayer().DxlogSearch(call).Rows.Count;

        /// <summary>
        /// Reads the first matching row, so it throws when there is none. Callers first make sure
        /// the contact exists, as the &amp;&amp; at the first PumpUntil in
        /// LoggedContactGetsItsCloudId does by checking LocalCount first.
        /// </summary>
        static string LocalField(string call, string field) => new SQLDataLayer().DxlogSearch(call).Rows[0][field].ToString();

        static void SelectOnly(DataGridView grid, string id)
        {
            // Clears first so the handler under test sees only this one row. First throws if the
            // ID is not in the grid, that is, if the grid was not reloaded after the insert.
            grid.ClearSelection();
            grid.Rows.Cast<DataGridViewRow>().First(r => r.Cells["ID"].Value.ToString() == id).Selected = true;
        }

        [Fact]
        public void ConnectStoresTheKeyEnteredInTheDialog()
        {
            // Starts with no key, so the Dialogs fill below is what supplies it: it types Key into
            // the dialog's first text box and presses its accept button.
            SaveSetting(SettingName.cloud_api_key, "");
            using (var form = new Form1())
            using (new Dialogs(d => { d.Controls.OfType<TextBox>().First().Text = Key; ((IButtonControl)d.AcceptButton).PerformClick(); }))
            {
                Call(form, "connectWithOthersviaCloudToolStripMenuItem_Click", null, EventArgs.Empty);
                // The key typed into the dialog must be the one saved, and the menu item must then
                // show the connected state.
                Assert.Equal(Key, GetSetting(SettingName.cloud_api_key));
                Assert.Equal("Connected to Cloud", Field<ToolStripMenuItem>(form, "connectWithOthersviaCloudToolStripMenuItem").Text);
            }
        }

        [Fact]
        public void LoggedContactGetsItsCloudId()
        {
            using (var form = new Form1())
            {
                // Forces the form's handle without showing it, so Invoke and BeginInvoke onto the
                // form work.
                _ = form.Handle;
                var mode = Field<ComboBox>(form, "comboBoxMODE");
                mode.Items.Add(new ComboboxItem { Text = "SSB", Value = "SSB" });
                mode.SelectedIndex = mode.Items.Count - 1;
                Field<ComboBox>(form, "comboBoxDCXX").Items.Add(new ComboboxItem { Text = "", Value = "" });
                Field<TextBox>(form, "textBoxCalLSign").Text = "G4CLA";
                Field<TextBox>(form, "textBoxFreq").Text = "14200";
                // Logs G4CLA at 14200 from the form. The upload and the write-back of the cloud id
                // happen afterwards, driven by the pumping below.
                Call(form, "button1_Click", null, EventArgs.Empty);

                Assert.True(PumpUntil(() => InCloud("G4CLA") != null && LocalCount("G4CLA") == 1 && LocalField("G4CLA", "cloud_id") != "0"));
                Assert.Equal(InCloud("G4CLA").Id.ToString(), LocalField("G4CLA", "cloud_id"));
                Assert.Equal("14200", InCloud("G4CLA").Fields["Freq"]);

                // A refused upload gives no cloud id.
                SaveSetting(SettingName.cloud_api_key, "not-an-account");
                Assert.Null(ToCloud(new Contact { call = "G4CLR", freq = "14200", band = "20m", mode = "SSB", TS = DateTime.UtcNow }));
            }
        }

        [Fact]
        public void SendToCloudUploadsSelectedRowsAndShowsTheirIds()
        {
            // Inserted before the form is built, so ReloadLogsLists below puts the row in
            // dataGridView2.
            string id = NewContact("G4CLB");
            using (var form = new Form1())
            using (new Dialogs())
            {
                _ = form.Handle;
                form.ReloadLogsLists();
                var grid = Field<DataGridView>(form, "dataGridView2");
                SelectOnly(grid, id);
                Program.refreshGeneralLogFlag = false; // no reload pending from the insert
                Call(form, "sendToCloudToolStripMenuItem_Click", null, EventArgs.Empty);

                // The grid is reloaded after the upload, so the new id shows.
                Assert.True(PumpUntil(() => InCloud("G4CLB")?.Id.ToString() == grid.Rows.Cast<DataGridViewRow>().First(r => r.Cells["ID"].Value.ToString() == id).Cells["cloud_id"].Value.ToString()));
                // The id is stored in the database as well, not only shown in the grid.
                Assert.Equal(InCloud("G4CLB").Id.ToString(), new SQLDataLayer().GetLogItemField(id, "cloud_id"));
            }
        }

        [Fact]
        public void DeletingARowRemovesItFromTheCloud()
        {
            string id = NewContact("G4CLC");
            // Uploads directly and records the cloud id on the local row, so the delete under test
            // has a cloud QSO to remove.
            string cloudId = ToCloud(new SQLDataLayer().GetLogItem(id));
            new SQLDataLayer().SetCloudId(id, cloudId);
            using (var form = new Form1())
            {
                _ = form.Handle;
                form.ReloadLogsLists();
                var grid = Field<DataGridView>(form, "dataGridView2");
                SelectOnly(grid, id);
                // Deletes the selected row through the async method and pumps messages until its
                // task completes.
                Wait(Call(form, "DeleteSelectedGeneralLogRowsAsync", grid));

                // Success needs both the cloud copy gone and the local row gone.
                Assert.True(PumpUntil(() => InCloud("G4CLC") == null));
                Assert.Equal(0, LocalCount("G4CLC"));
            }
        }

        [Fact]
        public void PullFromCloudImportsEachQsoOnce()
        {
            // One QSO 5 minutes old and one 20 days old. A 10-day import window should therefore
            // take only the first.
            foreach (var (call, ts) in new[] { ("G4CLD", DateTime.UtcNow.AddMinutes(-5)), ("G4CLE", DateTime.UtcNow.AddDays(-20)) })
            {
                ToCloud(new Contact { call = call, freq = "7074", band = "40m", mode = "FT8", TS = ts, station_callsign = "M1ABC" });
            }
            using (var form = new Form1())
            using (new Dialogs())
            {
                _ = form.Handle;
                // With N = 10, G4CLD (5 minutes old) falls inside the window and G4CLE (20 days
                // old) falls outside it.
                Wait(Call(form, "ImportLogFromCloudLastNDaysAsync", 10));
                Assert.Equal(1, LocalCount("G4CLD"));
                Assert.Equal(0, LocalCount("G4CLE"));
                Assert.Equal(InCloud("G4CLD").Id.ToString(), LocalField("G4CLD", "cloud_id"));

                // The menu pull must bring in G4CLE, while G4CLD must still have only one local
                // row afterwards.
                Call(form, "pullFromCloudToolStripMenuItem_Click", null, EventArgs.Empty);
                Assert.True(PumpUntil(() => LocalCount("G4CLE") == 1)); // the stand-in sends G4CLD first
                Assert.Equal(1, LocalCount("G4CLD"));
            }
            // A refused download is shown, and the program carries on.
            SaveSetting(SettingName.cloud_api_key, "not-an-account");
            // A fresh form under the refused key. The Dialogs instance records the error box's
            // caption so the assert can find it.
            using (var form = new Form1())
            using (var dialogs = new Dialogs())
            {
                _ = form.Handle;
                Call(form, "pullFromCloudToolStripMenuItem_Click", null, EventArgs.Empty);
                Assert.True(PumpUntil(() => dialogs.Captions.Contains("Download Error")));
            }
        }

        [Fact]
        public void RigReportReachesTheCloudAndFollowingTunesTheRig()
        {
            var rigctld = StartHamlibDummyRig(out int port);
            try
            {
                using (var form = new Form1())
                using (new Dialogs())
                {
                    _ = form.Handle;
                    var freq = Field<TextBox>(form, "textBoxFreq");
                    freq.Text = "14230";
                    Call(form, "timerReportToCloud_Tick", null, EventArgs.Empty);
                    Assert.True(PumpUntil(() => { lock (Cloud.RigStates) return Cloud.RigStates.TryGetValue("M1ABC", out var s) && s["freq"] == "14230"; }));

                    Thread.Sleep(1000); // rigctld up
                    Call(form, "StartRigControl");
                    // Moves the box away from 14230, so getting 14230 back proves that following
                    // took the value from the cloud report.
                    freq.Text = "7100";
                    // Follows our own callsign M1ABC, whose reported state is 14230.
                    Field<TextBox>(form, "textBoxCalLSign").Text = "M1ABC";
                    Call(form, "button5_Click", null, EventArgs.Empty);
                    Wait(Call(form, "FollowIfFollowing"));

                    Assert.Equal("14230", freq.Text);
                    // The rig is tuned in Hz, so 14230 kHz becomes 14230000.
                    Assert.True(PumpUntil(() => Field<ISMRig>(form, "SMRig").GetFreqHz() == 14230000));
                    Call(form, "StopRigControl");
                }
            }
            finally
            {
                // In finally, so the rigctld process does not outlive a failing test.
                rigctld.Kill();
            }
        }

        [Fact]
        public void SelectedSstvImagesArePosted()
        {
            var image = Path.GetTempFileName();
            // 3000 bytes counting 0 to 255 and wrapping, so the byte comparison below checks the
            // whole posted body and not just its length.
            var bytes = Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(image, bytes);
            lock (Cloud.Uploads) Cloud.Uploads.Clear();
            using (var form = new Form1())
            using (var dialogs = new Dialogs())
            {
                _ = form.Handle;
                var panel = Field<FlowLayoutPanel>(form, "flowLayoutPanel1");
                // Only the two boxes added below are in the panel.
                panel.Controls.Clear();
                var picture = new PictureBox { ImageLocation = image };
                panel.Controls.Add(picture);
                // This box is never clicked, so it is not selected. The count of exactly one
                // upload shows that unselected images are skipped.
                panel.Controls.Add(new PictureBox { ImageLocation = "/not-selected.bmp" });
                // The clicked picture is passed as the sender, marking it as selected.
                Call(form, "P_Click", picture, EventArgs.Empty);
                Call(form, "sentToCloudSSTVFeedToolStripMenuItem_Click", null, EventArgs.Empty);

                Assert.True(PumpUntil(() => { lock (Cloud.Uploads) return Cloud.Uploads.Count == 1; }));
                Assert.Equal("sstv", Cloud.Uploads[0].Kind);
                Assert.Equal(bytes, Cloud.Uploads[0].Data);
                Assert.True(PumpUntil(() => dialogs.Captions.Count == 2)); // the confirmation and the server's reply
                // The upload let go of the image, and a direct post reports its success.
                File.Open(image, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
                // Posts the same file again, now outside the menu handler. The task is finished by
                // pumping this thread, because its awaits come back here.
                var posted = new SMCloudAPI().PostSSTVImages(new List<string> { image });
                Assert.True(PumpUntil(() => posted.IsCompleted));
                Assert.True(posted.Result);
            }
        }

        [Fact]
        public void EqslUploadMarksTheContactSent()
        {
            SaveSetting(SettingName.eqsl_username, Eqsl.User);
            SaveSetting(SettingName.eqsl_password, Eqsl.Password);
            string id = NewContact("G4CLF");
            UploadToEqsl(id);
            // The contact is marked sent only after an accepted upload.
            Assert.Equal("Y", LocalField("G4CLF", "EQSL_QSL_SENT"));
            lock (Eqsl.Received) Assert.Contains(Eqsl.Received, r => r["CALL"] == "G4CLF");
        }

        [Fact]
        public void WrongEqslPasswordShowsTheErrorAndLeavesTheContactUnsent()
        {
            SaveSetting(SettingName.eqsl_username, Eqsl.User);
            SaveSetting(SettingName.eqsl_password, "wrong");
            string id = NewContact("G4CLG");
            // Dialogs is created before the upload so the error box gets answered, rather than the
            // upload waiting on it.
            using (var dialogs = new Dialogs())
            {
                UploadToEqsl(id);
                // Exactly one box, the eQSL error, must appear.
                Assert.Equal(new[] { "eQSL Error" }, dialogs.Captions);
            }
            Assert.NotEqual("Y", LocalField("G4CLG", "EQSL_QSL_SENT"));
        }

        [Fact]
        public void HeartbeatMarksTheProgramOfflineWhenTheCheckFails()
        {
            using (var form = new Form1())
            {
                _ = form.Handle;
                // Stopping the server makes the online check fail. Dispose stops it again and sets
                // the flag back to true.
                StandInServer.Stop();
                Call(form, "timerHeartBeat_TickAsync", null, EventArgs.Empty);
                Assert.True(PumpUntil(() => !Program.internetAvailable));
            }
        }
    }
}
