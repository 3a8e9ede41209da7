/*
 * Declares the operator record that QrzAPI.Callsign implements and Search fills from QRZ's XML.
 * All values are text except the three bools, which Search sets true only when the service sends
 * "1".
 */
namespace StationMaster.Interfaces
{
    /// <summary>
    /// An operator's details as a callsign lookup or a log row gives them.
    /// </summary>
    public interface IOpSearch
    {
        string call { get; set; }
        string aliases { get; set; }
        string dxcc { get; set; }
        string name_fmt { get; set; }
        string fname { get; set; }
        string lname { get; set; }
        string addr1 { get; set; }
        string addr2 { get; set; }
        string state { get; set; }
        string zip { get; set; }
        string country { get; set; }
        string lat { get; set; }
        string lon { get; set; }
        string grid { get; set; }
        string ccode { get; set; }
        string land { get; set; }
        string email { get; set; }
        string image { get; set; }
        bool eqsl { get; set; }
        /// <summary>
        /// Search fills this from the service's mqsl element.
        /// </summary>
        bool msql { get; set; }
        string cqzone { get; set; }
        string ituzone { get; set; }
        bool lotw { get; set; }
        string geoloc { get; set; }
    }
}
