/*
 * Runs the QRZ lookup, logbook upload and delete, and log maintenance against a local HTTP server
 * started for each test. The constructor points the QRZ XML and logbook URLs at that server and
 * saves the credentials from Qrz, and Dispose stops the server after each test. Uploads are
 * checked through Qrz.Logbook, which is keyed by the logbook ID the upload returns.
 */
using System.Globalization;
using System.Reflection;
using BriveDex;
using StandIn;
using StationMaster.Classes;
using static BriveDex.RegistrySettings;

namespace StationMaster.Tests
{
    public class QrzTests : IDisposable
    {
        public QrzTests()
        {
            // Fixed ports below the ephemeral range: a port found free and let go can be taken before Start binds it.
            StandInServer.Start(18485, 17485);
            SaveSetting(SettingName.qrz_xml_url, StandInServer.BaseUrl + "/qrz/xml");
            SaveSetting(SettingName.qrz_logbook_url, StandInServer.BaseUrl + "/qrz/logbook");
            SaveSetting(SettingName.qrz_username, Qrz.User);
            SaveSetting(SettingName.qrz_password, Qrz.Password);
            SaveSetting(SettingName.qrz_api_key, Qrz.ApiKey);
        }

        public void Dispose() => StandInServer.Stop();

        [Fact]
        public async Task LookupFillsTheOperatorsDetails()
        {
            // The input is lower case; the answer carries the call in upper case.
            var op = await new QrzAPI().Search("m0xqz");
            Assert.Equal("M0XQZ", op.call);
            Assert.Equal("Alice", op.fname);
            Assert.Equal("Alice Hartley", op.name_fmt);
            Assert.Equal("IO93lw", op.grid);
            Assert.Equal("223", op.dxcc);
            Assert.Equal("53.958", op.lat);
        }

        [Fact]
        public async Task UnknownCallsignKeepsTheSessionAndWrongPasswordGivesNull()
        {
            var api = new QrzAPI();
            // An unknown call gives null, and the same instance still answers the next search.
            Assert.Null(await api.Search("ZZ9ZZZ"));
            Assert.Equal("Harold", (await api.Search("W1XQZ")).fname);

            // A new instance logs in with the wrong password, so its search gives null.
            SaveSetting(SettingName.qrz_password, "wrong");
            Assert.Null(await new QrzAPI().Search("W1XQZ"));
        }

        [Fact]
        public async Task LoggedContactUploadsAndDeletingItRemovesItFromTheLogbook()
        {
            SaveSetting(SettingName.qrz_auto_contact_upload_enabled, true);
            SaveSetting(SettingName.eqsl_username, "");
            var sql = new SQLDataLayer();
            sql.InitiateDatabase();
            string id = await sql.DxlogNewContact(new Contact { call = "W1XQZ", band = "20m", freq = "14200", mode = "SSB", snt = "59", rcv = "57" }, false);

            // The ADIF frequency has a dot where the decimal separator is a comma.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            string adif = sql.GetAdiItemFromLog(id);
            CultureInfo.CurrentCulture = culture;
            // The upload returns the logbook ID, which is stored on the contact so a later delete
            // can find it.
            string logId = await QrzAPI.AddAdifToQRZAsync(adif);
            sql.setQrzId(id, logId);
            Assert.Equal(logId, sql.GetLogItemField(id, "qrz_id"));
            Assert.Contains("W1XQZ", Qrz.Logbook[logId]);
            // 14200 kHz is written as 14.2 MHz, four characters long.
            Assert.Contains("<FREQ:4>14.2", Qrz.Logbook[logId]);

            // An N1MM delete removes the contact at QRZ too, with only the QRZ API key set up.
            typeof(UDPListenerN1MM).GetMethod("DeleteEverywhere", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { id });
            // DeleteEverywhere is private and static, so it is called by reflection; its QRZ
            // delete can finish after Invoke returns, so the logbook is polled for up to 50 × 100
            // ms.
            for (int i = 0; i < 50 && Qrz.Logbook.ContainsKey(logId); i++)
            {
                await Task.Delay(100);
            }
            Assert.False(Qrz.Logbook.ContainsKey(logId));
        }

        [Fact]
        public async Task MaintenanceFillsNameAndLocationOfAContactLoggedWithout()
        {
            var sql = new SQLDataLayer();
            sql.InitiateDatabase();
            string id = await sql.DxlogNewContact(new Contact { call = "DL9XQZ", band = "20m", freq = "14074", mode = "FT8", snt = "-5", rcv = "-7" }, false);

            // Looks the contact up by its ID and fills the fields it was logged without from the
            // lookup answer.
            await new LogMaintenance().RunOnceByIDListAsync(new List<string> { id });

            Assert.Equal("Elke", sql.GetLogItemField(id, "Name"));
            Assert.Equal("JO43xn", sql.GetLogItemField(id, "GridSquare"));
            Assert.Equal("53.551", sql.GetLogItemField(id, "Lat"));
        }
    }
}
