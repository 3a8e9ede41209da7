/*
 * Holds one logged contact as loose string fields and completes it from a callsign lookup.
 * AddMissingFieldsAsync first normalises the SSB sub-mode through FixSubMode. It then queries
 * QrzAPI for the callsign and fills only the fields that are still empty, so values already read
 * from the log are kept. IsComplete checks the same six lookup-filled fields, so a caller can use
 * it to decide whether a lookup is still worth making.
 */
using System.Threading.Tasks;
using StationMaster;
using StationMaster.Interfaces;

namespace BriveDex
{
    public class Contact
    {

        #region Properties generated from ADIF
        public string ID = null;

        public string band;

        internal string power = null;

        internal string mode = null;
        internal string sub_mode = null;


        public string freq;

        public string call;

        public string snt;

        public string rcv;


        public string name = null;

        internal string myCqZone = null;

        internal string operatorName = null;

        internal string contest_id = null;
        internal string contest_recieved = null;

        internal string station_callsign = null;

        internal string MiscText;

        internal string myGridSquare;
        internal System.DateTime TS;

        internal string GridSquare = null;

        internal string cloud_id = null;

        internal string SentNr = null;

        internal string qrz_id = null;

        internal string rig_name = null;

        public string comment = null;

        public string Lat { get; internal set; } = null;
        public string Lon { get; internal set; } = null;

        public string country { get; internal set; } = null;

        internal string dxcc = null;

        #endregion

        public bool DateIsSet = false;



        /// <summary>
        /// True only when all six fields that AddMissingFieldsAsync can fill are non-null and
        /// non-empty. A contact missing any one of them, even just Lon, counts as incomplete.
        /// </summary>
        internal bool IsComplete()
        {
            return
                !string.IsNullOrEmpty(name) &&
                !string.IsNullOrEmpty(GridSquare) &&
                !string.IsNullOrEmpty(dxcc) &&
                !string.IsNullOrEmpty(Lat) &&
                !string.IsNullOrEmpty(Lon) &&
                !string.IsNullOrEmpty(country);
        }

        /// <summary>
        /// Mutates this instance and returns it, so a call can be chained or awaited inline.
        /// FixSubMode runs before the lookup, so the mode is normalised even if the search returns
        /// nothing.
        /// </summary>
        internal async Task<Contact> AddMissingFieldsAsync()
        {
            FixSubMode();

            // Every call makes a new lookup for the callsign, whether or not any field is actually
            // missing.
            IOpSearch res = await (new QrzAPI()).Search(call);

            // A null result leaves every lookup field as it was. Each field below is written only
            // if it is currently empty, so a grid square from the log is never replaced.
            if (res != null)
            {
                if (string.IsNullOrEmpty(country))
                {
                    country = res.country;
                }

                if (string.IsNullOrEmpty(Lat))
                {
                    Lat = res.lat;
                }

                if (string.IsNullOrEmpty(Lon))
                {
                    Lon = res.lon;
                }

                if (string.IsNullOrEmpty(dxcc))
                {
                    dxcc = res.dxcc;
                }

                if (string.IsNullOrEmpty(GridSquare))
                {
                    GridSquare = res.grid;
                }

                if (string.IsNullOrEmpty(name))
                {
                    // The lookup's first name becomes the contact name.
                    name = res.fname;
                }
            }

            return this;
        }

        /// <summary>
        /// Only acts when sub_mode is empty, so an explicit sub-mode from the log is never
        /// overridden. Returns this for chaining.
        /// </summary>
        public Contact FixSubMode()
        {
            if (string.IsNullOrEmpty(sub_mode))
            {
                // Any of the three sideband spellings is folded into mode "SSB", with the sideband
                // carried in sub_mode. If freq does not parse as a number, nothing changes.
                if (mode == "SSB" || mode == "LSB" || mode == "USB")
                {
                    if (double.TryParse(freq, out double frq))
                    {
                        // The sideband is picked by a 10000 threshold on the parsed freq value.
                        // For example, 7074 gives LSB and 14074 gives USB, whatever sideband the
                        // log originally gave.
                        if (frq < 10000)
                        {
                            mode = "SSB";
                            sub_mode = "LSB";
                        }
                        else
                        {
                            mode = "SSB";
                            sub_mode = "USB";
                        }
                    }
                }
                else if (mode == "MFSK")
                {
                    sub_mode = "MFSK";
                    sub_mode = "FT4";
                }
            }

            return this;
        }
    }
}
