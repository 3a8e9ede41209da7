/*
 * Checks the conversion of Maidenhead locators to latitude and longitude, both directly and when a
 * contact is logged, and checks that a malformed locator is still logged, without a position.
 */
using BriveDex;
using Classes;

namespace StationMaster.Tests
{
    public class LocatorTests
    {
        static Contact NewContact(string grid) =>
            new Contact { call = "G4ABC", freq = "14074", mode = "FT8", snt = "-10", rcv = "-12", name = "Tom", GridSquare = grid };

        [Fact]
        public void FourCharacterLocatorGivesCentreOfSquare()
        {
            LatLng ll = MaidenheadLocator.LocatorToLatLng("IO91");
            Assert.Equal(51.5, ll.Lat, 6);
            Assert.Equal(-1.0, ll.Long, 6);
            Assert.Equal("51.5N 1E", MaidenheadLocator.LocatorToLatLng("JO01").ToString());
        }

        [Fact]
        public async Task LoggedContactGetsLatLonFromSixCharacterLocator()
        {
            var sql = new SQLDataLayer();
            sql.InitiateDatabase();
            // From -2 and 51, w (22 counting a as 0) adds 22×5′ and m (12) adds 12×2.5′, giving
            // -0.1667 and 51.5; the subsquare centre adds 2.5′ and 1.25′, reaching -0.125 and
            // 51.520833.
            string id = await sql.DxlogNewContact(NewContact("IO91wm"), false);

            Assert.Equal(51.520833, double.Parse(sql.GetLogItemField(id, "Lat")), 5);
            Assert.Equal(-0.125, double.Parse(sql.GetLogItemField(id, "Lon")), 5);
        }

        [Fact]
        public async Task InvalidLocatorIsLoggedWithoutLatLon()
        {
            var sql = new SQLDataLayer();
            sql.InitiateDatabase();
            // The fourth character is not a digit, so no position is derived, but the contact is
            // stored with the locator as given.
            string id = await sql.DxlogNewContact(NewContact("IO9Z"), false);

            Assert.NotNull(id);
            Assert.Equal("", sql.GetLogItemField(id, "Lat"));
            Assert.Equal("IO9Z", sql.GetLogItemField(id, "GridSquare"));
        }
    }
}
