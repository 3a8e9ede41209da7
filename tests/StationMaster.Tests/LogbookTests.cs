/*
 * Drives the main logging form by calling its private handlers and reading its controls by field
 * name, then checks the results in the log database. The tests cover logging from the entry
 * fields, band colouring, callsign search, ADIF and CSV export, ADIF import with its error file,
 * deletion, and the ADIF record parser. Each test uses its own callsign prefix, so rows written by
 * other tests do not change its counts. Import finds the error file an import writes by comparing
 * the temp folder before and after.
 */
using System.Data;
using System.Globalization;
using System.Reflection;
using BriveDex;
using static BriveDex.RegistrySettings;
using static StationMaster.Tests.TestHelpers;

namespace StationMaster.Tests
{
    public class LogbookTests
    {
        /// <summary>
        /// Runs before every test, because xUnit makes a new instance for each one.
        /// </summary>
        public LogbookTests()
        {
            // No cloud, QRZ or eQSL uploads: the contact stays local.
            Program.internetAvailable = false;
            new SQLDataLayer().InitiateDatabase();
        }

        static Form1 NewForm()
        {
            var form = new Form1();
            // Reading Handle creates the window handle, so the form has one although it is never
            // shown.
            _ = form.Handle;
            return form;
        }

        static async Task<string> NewContact(string call, DateTime ts, string freq = "14074", string band = "20m")
        {
            // DateIsSet makes the given TS the contact's time; the other fields stay fixed, so
            // tests vary only the call, time, frequency and band.
            var contact = new Contact { call = call, freq = freq, band = band, mode = "SSB", snt = "59", rcv = "57", name = "Ann", comment = "test", GridSquare = "IO91", TS = ts, DateIsSet = true };
            return await new SQLDataLayer().DxlogNewContact(contact, false);
        }

        static DataRowCollection Search(string call) => new SQLDataLayer().DxlogSearch(call).Rows;

        /// <summary>Runs the ADIF import on the given records and returns the error file it wrote, or null.</summary>
        static string Import(Form1 form, string records)
        {
            // Taken before the import so the error file can be told apart from text files already
            // in the temp folder.
            var before = Directory.GetFiles(Path.GetTempPath(), "*.txt");
            try
            {
                // A title line, the version and EOH come first, as in an ADIF file header.
                Call(form, "importAdifLog", "Test import\n<ADIF_VER:5>3.1.4 <EOH>\n" + records);
            }
            catch (TargetInvocationException)
            {
                // Process.Start("notepad.exe") throws under Mono once the error file is written.
            }
            // Among the new text files, the first whose text starts with Error File is returned;
            // if none does, the result is null.
            return Directory.GetFiles(Path.GetTempPath(), "*.txt").Except(before)
                .Select(File.ReadAllText).FirstOrDefault(t => t.StartsWith("Error File"));
        }

        [Fact]
        public void LogButtonStoresContactAndShowsItInGridAndCounter()
        {
            using (var form = NewForm())
            {
                // The mode and DXCC boxes each get one item, so the log button has selections to
                // read.
                var mode = Field<ComboBox>(form, "comboBoxMODE");
                mode.Items.Add(new ComboboxItem { Text = "FM", Value = "FM" });
                mode.SelectedIndex = 0;
                Field<ComboBox>(form, "comboBoxDCXX").Items.Add(new ComboboxItem { Text = "", Value = "" });
                long before = new SQLDataLayer().LogCount();

                // A frequency without a callsign must log nothing, as the unchanged count shows.
                Field<TextBox>(form, "textBoxFreq").Text = "27555";
                Call(form, "button1_Click", null, EventArgs.Empty);
                Assert.Equal(before, new SQLDataLayer().LogCount());

                // Typed in lower case; the search below finds it in upper case.
                Field<TextBox>(form, "textBoxCalLSign").Text = "14lb101";
                Field<TextBox>(form, "textBoxSntReport").Text = "9";
                Field<TextBox>(form, "textBoxRcvReport").Text = "8";
                Field<TextBox>(form, "textBoxName").Text = "Bob";
                Field<TextBox>(form, "textBoxLOCATOR").Text = "JO01";
                Field<TextBox>(form, "textBoxComments").Text = "cb test";
                Call(form, "button1_Click", null, EventArgs.Empty);

                // The Band column must hold 11m, since 27555 kHz lies in that band; the other
                // values are stored as typed.
                Assert.True(PumpUntil(() => Search("14LB101").Count == 1));
                DataRow row = Search("14LB101")[0];
                Assert.Equal(new object[] { "11m", "9", "8", "Bob", "cb test", "JO01" }, new[] { "Band", "SNT", "RCV", "Name", "Comment", "GridSquare" }.Select(c => row[c].ToString()));
                var grid = Field<DataGridView>(form, "dataGridView2");
                Assert.Contains(grid.Rows.Cast<DataGridViewRow>(), r => r.Cells["Call"].Value.ToString() == "14LB101" && r.Cells["Band"].Value.ToString() == "11m");
                // The counter shows the next serial, one past the new count, in three digits: with
                // 7 contacts before and 8 after, it reads 009.
                Assert.Equal((before + 2).ToString().PadLeft(3, '0'), Field<Label>(form, "labelQSOCounter").Text);
            }
        }

        [Fact]
        public void GridColoursTheTwentyMetreBand()
        {
            using (var form = NewForm())
            {
                var grid = Field<DataGridView>(form, "dataGridView2");
                // Formatting arguments for row 0 of the Band column with the value 20m, passed
                // straight to the handler, which sets the style's back colour.
                var e = new DataGridViewCellFormattingEventArgs(grid.Columns["Band"].Index, 0, "20m", typeof(string), new DataGridViewCellStyle());
                Call(form, "dataGridViewGeneralLoggins_CellFormatting", grid, e);
                Assert.Equal(Color.Pink, e.CellStyle.BackColor);
            }
        }

        [Fact]
        public async Task TypingACallListsMatchingCallsFromTheLog()
        {
            SaveSetting(SettingName.lookup_my_callsign_history, "True");
            await NewContact("LB2SRA", DateTime.UtcNow);
            await NewContact("LB2SRB", DateTime.UtcNow);
            await NewContact("LB3SRC", DateTime.UtcNow);
            using (var form = NewForm())
            {
                Field<TextBox>(form, "textBoxCalLSign").Text = "LB2";
                // With history lookup on, the log is searched for calls that match the typed text;
                // the third contact does not.
                form.ReloadSearchLogsLists(true);

                var found = (DataTable)Field<DataGridView>(form, "dataGridView1").DataSource;
                // Sorted before comparing, because the grid's row order is not under test.
                Assert.Equal(new[] { "LB2SRA", "LB2SRB" }, found.Rows.Cast<DataRow>().Select(r => r["Call"].ToString()).OrderBy(c => c));
            }
        }

        [Fact]
        public void SuperCheckPartialAddsListedCallsToTheSearch()
        {
            SaveSetting(SettingName.lookup_my_callsign_history, "True");
            SaveSetting(SettingName.lookup_super_check_partial, "True");
            using (var form = NewForm())
            {
                // Only the first listed call matches the typed prefix and the log has none like
                // it, so the single row comes from this list with a placeholder name.
                Field<List<string>>(form, "superCheckPartial").AddRange(new[] { "LB4SCP", "G0ABC" });
                Field<TextBox>(form, "textBoxCalLSign").Text = "LB4S";
                form.ReloadSearchLogsLists(true);

                var found = (DataTable)Field<DataGridView>(form, "dataGridView1").DataSource;
                DataRow row = Assert.Single(found.Rows.Cast<DataRow>());
                Assert.Equal("LB4SCP", row["Call"]);
                Assert.Equal("(super check partial)", row["Name"]);
            }
        }

        [Fact]
        public async Task AdifExportReadsBackWithItsFields()
        {
            // Given as 432200 kHz, which the export writes as 432.2 MHz.
            await NewContact("LB5ADI", new DateTime(2023, 2, 1, 12, 30, 0, DateTimeKind.Utc), "432200", "70cm");
            string path = Path.GetTempFileName();
            new SQLDataLayer().Dxlog().WriteToAdifFile(path);

            // The written file is read back through the program's own ADIF parser.
            Assert.True(StationMasterAdiFile.TryParse(File.ReadAllText(path), out var adif));
            var rec = adif.records2.Single(r => r.Call == "LB5ADI");
            Assert.Equal("70cm", rec.Band);
            Assert.Equal("432.2", rec.FreqMHz);
            // Stored as UTC and read back with the same clock time.
            Assert.Equal(new DateTime(2023, 2, 1, 12, 30, 0), rec.QsoStart);
            Assert.Equal("Ann", rec.Fields["NAME"]);
            Assert.Equal("IO91", rec.GridSquare);
        }

        [Fact]
        public async Task CsvExportsWriteAllColumnsOrCallAndTime()
        {
            await NewContact("LB6CSV", new DateTime(2023, 3, 1, 8, 0, 0, DateTimeKind.Utc));
            string all = Path.GetTempFileName(), callAndTime = Path.GetTempFileName();
            new SQLDataLayer().Dxlog().WriteToCsvFile(all);
            new SQLDataLayer().Dxlog().WriteCallandTimeToCsvFile(callAndTime);

            string[] lines = File.ReadAllLines(all);
            Assert.StartsWith("TimeStamp,Call,Band,Freq,Mode", lines[0]);
            // Values are quoted, so the row is found by its quoted call and its third field is the
            // quoted band.
            string[] row = lines.Single(l => l.Contains("\"LB6CSV\"")).Split(',');
            // The row has as many fields as the header, so no value adds an extra comma.
            Assert.Equal(lines[0].Split(',').Length, row.Length);
            Assert.Equal("\"20m\"", row[2]);
            string[] pair = File.ReadAllLines(callAndTime).Single(l => l.Contains("LB6CSV")).Split(',');
            // The call-and-time file holds two fields per line, with the quoted time first.
            Assert.Equal(2, pair.Length);
            Assert.Equal(new DateTime(2023, 3, 1, 8, 0, 0), DateTime.Parse(pair[0].Trim('"')));
        }

        [Fact]
        public void ImportLogsNewRecordsAndListsTheOthersWithTheirErrors()
        {
            using (var form = NewForm())
            {
                // ADIF frequencies are read the same where the decimal separator is a comma.
                var culture = CultureInfo.CurrentCulture;
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                string errors;
                try
                {
                    // The five records are a new contact, one with a four-digit TIME_ON and no
                    // band, one with no call, an exact copy of the first, and one at 27.555 MHz
                    // with a LAT value.
                    errors = Import(form,
                        "<CALL:6>LB7IMA <QSO_DATE:8>20230105 <TIME_ON:6>101500 <BAND:3>40m <FREQ:5>7.074 <MODE:3>FT8 <EOR>\n" +
                        "<CALL:6>LB7IMB <QSO_DATE:8>20230105 <TIME_ON:4>1130 <FREQ:6>14.205 <MODE:3>SSB <NAME:6>Pierre <EOR>\n" +
                        "<QSO_DATE:8>20230105 <TIME_ON:6>120000 <BAND:3>20m <FREQ:6>14.074 <MODE:3>FT8 <EOR>\n" +
                        "<CALL:6>LB7IMA <QSO_DATE:8>20230105 <TIME_ON:6>101500 <BAND:3>40m <FREQ:5>7.074 <MODE:3>FT8 <EOR>\n" +
                        "<CALL:6>LB7IMC <QSO_DATE:8>20230105 <TIME_ON:6>090000 <FREQ:6>27.555 <MODE:2>FM <LAT:11>S033 51.000 <EOR>\n");
                }
                finally
                {
                    // Restored in finally, so a failed import does not leave later tests running
                    // in de-DE.
                    CultureInfo.CurrentCulture = culture;
                }

                // The copy was not logged a second time.
                Assert.Equal(1, Search("LB7IMA").Count);
                Assert.Equal("Pierre", Search("LB7IMB")[0]["Name"]);
                // The band missing from the record is derived from its 14.205 MHz frequency.
                Assert.Equal("20m", Search("LB7IMB")[0]["Band"]);
                Assert.Equal("11m", Search("LB7IMC")[0]["Band"]);
                // LAT is stored as the text given in the record.
                Assert.Equal("S033 51.000", Search("LB7IMC")[0]["Lat"]);
                Assert.NotNull(errors);
                Assert.Contains("<ERROR:7>No Call", errors);
                Assert.Contains("<CALL:6>LB7IMA", errors);
                // Rejected records are written back in ADIF with an ERROR field added, which is
                // why these tag strings appear.
                Assert.Contains("<ERROR:4>DUPE", errors);
            }
        }

        [Fact]
        public void ImportListsFailedRecordsInTheErrorFile()
        {
            using (var form = NewForm())
            {
                string errors = Import(form,
                    "<CALL:6>LB8BAD <QSO_DATE:8>20230106 <TIME_ON:6>101500 <BAND:3>40m <FREQ:3>abc <MODE:3>FT8 <EOR>\n" +
                    "<QSO_DATE:8>20230106 <TIME_ON:6>120000 <BAND:3>20m <FREQ:6>14.074 <MODE:3>FT8 <EOR>\n" +
                    "<CALL:6>LB8NOM <QSO_DATE:8>20230106 <TIME_ON:6>111500 <BAND:3>40m <FREQ:5>7.074 <EOR>\n");

                // A frequency of abc cannot be read, so the record is not logged but is listed
                // with an error.
                Assert.Equal(0, Search("LB8BAD").Count);
                Assert.Contains("<CALL:6>LB8BAD", errors);
                Assert.Contains("<ERROR:", errors.Split('\n').Single(l => l.Contains("LB8BAD")));
                // The insert fails (no mode): listed, not reported as imported.
                Assert.Equal(0, Search("LB8NOM").Count);
                Assert.Contains("<ERROR:", errors.Split('\n').Single(l => l.Contains("LB8NOM")));
            }
        }

        [Fact]
        public async Task DeleteRemovesTheSelectedContactFromLogAndGrid()
        {
            string id = await NewContact("LB9DEL", DateTime.UtcNow);
            using (var form = NewForm())
            {
                form.ReloadLogsLists();
                var grid = Field<DataGridView>(form, "dataGridView2");
                // As a click does: the row becomes the current one and the only one selected.
                grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().First(r => r.Cells["ID"].Value.ToString() == id).Cells["Call"];
                // Mono's WinForms context can post the delete's continuation to a message loop this
                // test thread does not pump; without a context it runs on the pool.
                SynchronizationContext.SetSynchronizationContext(null);
                // The private handler is invoked by name and returns its Task, which is polled
                // below.
                var task = (Task)Call(form, "DeleteSelectedGeneralLogRowsAsync", grid);

                Assert.True(PumpUntil(() => task.IsCompleted));
                // A fault inside the delete would show up here instead of being lost with the
                // task.
                Assert.Null(task.Exception);
                Assert.Equal(0, Search("LB9DEL").Count);
                // The delete asks for a reload, which timer3 carries out.
                Call(form, "timer3_Tick", null, EventArgs.Empty);
                // After the reload, the grid has no row with the deleted ID.
                Assert.DoesNotContain(grid.Rows.Cast<DataGridViewRow>(), r => r.Cells["ID"].Value.ToString() == id);
            }
        }

        [Fact]
        public void ParserKeepsPackedTypedAndEmptyFieldsAndTheValueThatEndsTheRecord()
        {
            // Fields are packed without spaces, a typed field carries :D, the comment is empty,
            // and the last field has no EOR after it; keys come back upper-case.
            Assert.True(StationMasterAdifRecord.TryParse("<call:5>G0ABC<band:3>20m<qso_date:8:D>20230105<comment:0><name:4>John", out var rec, out _));
            Assert.Equal("G0ABC", rec.Fields["CALL"]);
            Assert.Equal("20m", rec.Fields["BAND"]);
            Assert.Equal("20230105", rec.Fields["QSO_DATE"]);
            Assert.Equal("", rec.Fields["COMMENT"]);
            Assert.Equal("John", rec.Fields["NAME"]);
        }

        [Fact]
        public async Task InsertReturnsTheIdOfItsOwnRow()
        {
            await NewContact("LB10NEW", DateTime.UtcNow);
            // This contact is older than the first, so an ID taken from the newest row would point
            // at the other contact; the call read back proves the ID belongs to the inserted row.
            string id = await NewContact("LB10OLD", new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc));
            Assert.Equal("LB10OLD", new SQLDataLayer().GetLogItemField(id, "Call"));
        }
    }
}
