using System.Globalization;
using BririDex.Shared.Core.Geolocation;

namespace QuameFen.Shared.Core.Extensions
{
    /// <summary>
    /// Position conversions for the back office's "OTA" (over the air) text; the inverse is
    /// DegreesConverter.FromOTALatitude/FromOTALongitude.
    /// </summary>
    public static class GeolocationPositionExtensions
    {
        /// <summary>
        /// The OTA degrees format: signed decimal degrees (south and west negative), six decimals,
        /// invariant culture, e.g. 32.776664 and -96.796988.
        /// </summary>
        public const string OTA_DEGREES_FORMAT = "0.000000";

        /// <summary>
        /// The position's latitude as OTA text (OTA_DEGREES_FORMAT).
        /// </summary>
        public static string ToOTALatitude(this IGeolocationPosition oPosition)
        {
            return oPosition.Latitude.ToString(OTA_DEGREES_FORMAT, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The position's longitude as OTA text (OTA_DEGREES_FORMAT).
        /// </summary>
        public static string ToOTALongitude(this IGeolocationPosition oPosition)
        {
            return oPosition.Longitude.ToString(OTA_DEGREES_FORMAT, CultureInfo.InvariantCulture);
        }
    }
}
