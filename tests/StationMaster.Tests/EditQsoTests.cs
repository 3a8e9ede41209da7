/*
 * Logs one contact, opens the edit dialog with every value read back from that stored row through
 * GetLogItemField, changes two fields, saves, and reads the row again. The dialog receives its
 * data only through the qso_ properties set in the initializer, so Show comes after them. The
 * final checks cover a field left untouched and a field the dialog never loads, showing that
 * saving keeps stored values the dialog does not carry.
 */
using BriveDex;

namespace StationMaster.Tests
{
    public class EditQsoTests
    {
        [Fact]
        public async Task EditDialogSavesChangedNameAndFrequency()
        {
            var sql = new SQLDataLayer();
            sql.InitiateDatabase();
            var contact = new Contact { call = "DL1XYZ", freq = "7074", mode = "FT8", snt = "-5", rcv = "-7", name = "Hans", GridSquare = "JO62" };
            contact.country = "Germany";
            // The ID of the new row, used below for every read and as the dialog's qso_ID.
            string id = await sql.DxlogNewContact(contact, false);

            // Filled as Form1's Edit menu fills it.
            var form = new FormEditQso
            {
                modes = new List<string> { "SSB", "CW", "FT8", "MFSK" },
                sub_mode_map = new Dictionary<string, string> { { "FT4", "MFSK" }, { "USB", "SSB" } },
                qso_ID = id,
                qso_TS = DateTime.Parse(sql.GetLogItemField(id, "TimeStamp")),
                qso_Call = sql.GetLogItemField(id, "Call"),
                qso_Freq = sql.GetLogItemField(id, "Freq"),
                qso_Mode = sql.GetLogItemField(id, "Mode"),
                qso_SubMode = sql.GetLogItemField(id, "SubMode"),
                qso_Name = sql.GetLogItemField(id, "Name"),
                qso_Comment = sql.GetLogItemField(id, "Comment"),
                qso_GridSquare = sql.GetLogItemField(id, "GridSquare"),
                qso_SNT = sql.GetLogItemField(id, "SNT"),
                qso_RCV = sql.GetLogItemField(id, "RCV"),
                qso_Power = sql.GetLogItemField(id, "Power"),
                qso_DXCC = sql.GetLogItemField(id, "dxcc")
            };
            // Showing the form copies the qso_ values into its controls, which the two asserts
            // check before any edit.
            form.Show();
            Assert.Equal("Hans", form.textBoxName.Text);
            Assert.Equal("FT8", form.comboBoxMode.Text);

            form.textBoxName.Text = "Hans-Peter";
            form.textBoxFreq.Text = "7076";
            form.buttonSave.PerformClick();

            Assert.Equal("Hans-Peter", sql.GetLogItemField(id, "Name"));
            // Compared as a number, so any stored text form of 7076 passes.
            Assert.Equal(7076, double.Parse(sql.GetLogItemField(id, "Freq")));
            Assert.Equal("DL1XYZ", sql.GetLogItemField(id, "Call"));
            // The dialog has no country field; saving must keep the stored one.
            Assert.Equal("Germany", sql.GetLogItemField(id, "country"));
        }
    }
}
