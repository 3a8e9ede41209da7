using System;

namespace Classes
{
    public static class MaidenheadLocator
    {
        /// <summary>
        /// Centre of a 4- or 6-character locator such as IO91 or IO91wm, in either case. Anything
        /// else throws an ArgumentException.
        /// </summary>
        public static LatLng LocatorToLatLng(string locator)
        {
            string loc = (locator ?? "").Trim().ToUpperInvariant();
            if ((loc.Length != 4 && loc.Length != 6)
                || loc[0] < 'A' || loc[0] > 'R' || loc[1] < 'A' || loc[1] > 'R'
                || loc[2] < '0' || loc[2] > '9' || loc[3] < '0' || loc[3] > '9'
                || (loc.Length == 6 && (loc[4] < 'A' || loc[4] > 'X' || loc[5] < 'A' || loc[5] > 'X')))
            {
                throw new ArgumentException("Not a 4 or 6 character Maidenhead locator: " + locator);
            }

            // Fields are 20 x 10 degrees, squares 2 x 1, subsquares 1/12 x 1/24.
            double lon = (loc[0] - 'A') * 20 - 180 + (loc[2] - '0') * 2;
            double lat = (loc[1] - 'A') * 10 - 90 + (loc[3] - '0');
            if (loc.Length == 4)
            {
                return new LatLng { Lat = lat + 0.5, Long = lon + 1 };
            }

            return new LatLng { Lat = lat + (loc[5] - 'A' + 0.5) / 24, Long = lon + (loc[4] - 'A' + 0.5) / 12 };
        }
    }
}
