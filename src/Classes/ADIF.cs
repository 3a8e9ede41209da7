/*
 * Provides a latitude/longitude pair and an ADIF contact record wrapper. TryParse runs
 * BriveDex.StationMasterAdifRecord's parser and copies its fields into a new record with
 * upper-cased keys, since ADIF field names are case-insensitive. ToString writes the record back
 * out as ADIF tags followed by an end-of-record marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Classes
{
    public struct LatLng : IComparable
    {
        public double Lat;
        public double Long;

        public override string ToString()
        {
            // Up to three decimals followed by a hemisphere letter. For example, Lat 51.5074 and
            // Long 7.25 give "51.507N 7.25E".
            return Lat.ToString("#.###") + (Lat >= 0 ? "N" : "S") + " " + Long.ToString("#.###") + (Long >= 0 ? "E" : "W");
        }

        /// <summary>
        /// Orders by latitude, then by longitude; 0 only when both coordinates match exactly. A
        /// non-LatLng gives -1.
        /// </summary>
        public int CompareTo(object to)
        {
            if (to is LatLng other)
            {
                if (Lat == other.Lat && Long == other.Long)
                {
                    return 0;
                }

                return Lat != other.Lat ? Lat.CompareTo(other.Lat) : Long.CompareTo(other.Long);
            }

            return -1;
        }
    }

    public class StationMasterAdiContactRecord : M0LTE.AdifLib.AdifContactRecord
    {
        /// <summary>
        /// Extra fields that TryParse does not fill. ToString emits them after Fields.
        /// </summary>
        public Dictionary<string, string> Fields_extended { get; private set; } = new Dictionary<string, string>();

        /// <summary>
        /// On success, error is reset to null even if the inner parser set it. On failure,
        /// adifContactRecord is null and error carries the inner parser's message.
        /// </summary>
        public new static bool TryParse(string record, out StationMasterAdiContactRecord adifContactRecord, out string error)
        {
        
            if (BriveDex.StationMasterAdifRecord.TryParse(record, out BriveDex.StationMasterAdifRecord parsedRecord, out error))
            {
                adifContactRecord = new StationMasterAdiContactRecord();

                foreach (var kvp in parsedRecord.Fields)
                {
                    // If two keys differ only in case, the first one seen is kept and later ones
                    // are dropped.
                    if (!adifContactRecord.Fields.Keys.Contains(kvp.Key.ToUpper())) // Make upper case if not already since adif is case insensitive
                    {
                        try
                        {
                            // LAT/LON values are kept as they come, whichever hemisphere.
                            adifContactRecord.Fields.Add(kvp.Key.ToUpper(), kvp.Value);
                        }
                        catch (Exception ex)
                        {
                            StationMaster.Classes.SMDebug.Log($"Error parsing ADIF record in StationMasterAdiContactRecord.TryParse(): {ex}");
                        }
                    }
                }

                error = null;
                return true;
            }

            adifContactRecord = null;
            return false;
        }



        public override string ToString()
        {
            // Each length is taken from the trimmed value, so the tag matches the text written.
            // For example, key "call" with value " K1ABC " becomes "<CALL:5>K1ABC".
            return string.Join(" ", Fields.Select(f => $"<{f.Key.ToUpper()}:{f.Value.Trim().Length}>{f.Value.Trim()}")) + " " +
            string.Join(" ", Fields_extended.Select(f => $"<{f.Key.ToUpper()}:{f.Value.Trim().Length}>{f.Value.Trim()}")) + " <eor>";
        }

        

        
    }
}
