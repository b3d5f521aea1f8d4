using System.Globalization;

namespace QuameFen.Shared.Core.Geolocation
{
    /// <summary>
    /// Reads the back office's (OTA) coordinate text, decimal degrees in the invariant culture such
    /// as "32.776700": the inverse of ToOTALatitude/ToOTALongitude.
    /// </summary>
    public static class DegreesConverter
    {
        /// <summary>
        /// The latitude in degrees, or null when the text is not a number.
        /// </summary>
        public static double? FromOTALatitude(string sLatitude)
        {
            return FromOTA(sLatitude);
        }

        /// <summary>
        /// The longitude in degrees, or null when the text is not a number.
        /// </summary>
        public static double? FromOTALongitude(string sLongitude)
        {
            return FromOTA(sLongitude);
        }

        private static double? FromOTA(string sDegrees)
        {
            double dDegrees;
            if (double.TryParse(sDegrees, NumberStyles.Float, CultureInfo.InvariantCulture, out dDegrees))
            {
                return dDegrees;
            }
            return null;
        }
    }
}
