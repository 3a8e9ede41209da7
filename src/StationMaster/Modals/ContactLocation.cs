/*
 * Holds one contact's search fields in the shape of IOpSearch, filled from a grid row of the log.
 * The constructor reads only call, dxcc, name, country, latitude, longitude and grid square. Every
 * other property keeps its default, null or false, unless code sets it later.
 */
namespace StationMaster.Modals
{
    internal class ContactLocation : Interfaces.IOpSearch
    {
        public ContactLocation(System.Windows.Forms.DataGridViewRow row)
        {
            // A cell whose Value is null or DBNull becomes a null string rather than an empty one; the named
            // columns must exist in the grid, otherwise the indexer throws.
            call = row.Cells["Call"].Value is null or DBNull ? null : row.Cells["Call"].Value.ToString();
            dxcc = row.Cells["dxcc"].Value is null or DBNull ? null : row.Cells["dxcc"].Value.ToString();
            // The grid's Name column goes into fname; lname is never set here.
            fname = row.Cells["Name"].Value is null or DBNull ? null : row.Cells["Name"].Value.ToString();
            country = row.Cells["country"].Value is null or DBNull ? null : row.Cells["country"].Value.ToString();
            // Latitude and longitude stay as the text ToString gives for the cell value; they are
            // not parsed into numbers.
            lat = row.Cells["Lat"].Value is null or DBNull ? null : row.Cells["Lat"].Value.ToString();
            lon = row.Cells["Lon"].Value is null or DBNull ? null : row.Cells["Lon"].Value.ToString();
            grid = row.Cells["GridSquare"].Value is null or DBNull ? null : row.Cells["GridSquare"].Value.ToString();
        }

        /// <summary>
        /// All properties have public setters, so code holding the object can overwrite the values
        /// read from the row.
        /// </summary>
        public string call { get; set; }
        public string aliases { get; set; }
        public string dxcc { get; set; }
        public string name_fmt { get; set; }
        public string fname { get; set; }
        public string lname { get; set; }
        public string addr1 { get; set; }
        public string addr2 { get; set; }
        public string state { get; set; }
        public string zip { get; set; }
        public string country { get; set; }
        public string lat { get; set; }
        public string lon { get; set; }
        public string grid { get; set; }
        public string ccode { get; set; }
        public string land { get; set; }
        public string email { get; set; }
        public string image { get; set; }
        /// <summary>
        /// The eqsl, msql and lotw flags are not set by the constructor, so they are false after
        /// construction.
        /// </summary>
        public bool eqsl { get; set; }
        public bool msql { get; set; }
        public string cqzone { get; set; }
        public string ituzone { get; set; }
        public bool lotw { get; set; }
        public string geoloc { get; set; }
    }
}
