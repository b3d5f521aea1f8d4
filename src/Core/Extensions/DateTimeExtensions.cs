using System;
using System.Globalization;

namespace QuameFen.Shared.Core.Extensions
{
    /// <summary>
    /// Date conversions for the back office's "OTA" (over the air) text.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The OTA date format: the device's local time to the second, no offset, invariant
        /// culture, e.g. 2026-12-14T18:05:09.
        /// </summary>
        public const string OTA_DATE_FORMAT = "yyyy-MM-ddTHH:mm:ss";

        /// <summary>
        /// The date as OTA text (OTA_DATE_FORMAT).
        /// </summary>
        public static string ToOTADate(this DateTime dtValue)
        {
            return dtValue.ToString(OTA_DATE_FORMAT, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The date in the device's local time (see DateTime.ToLocalTime); null stays null.
        /// </summary>
        public static DateTime? ToNullableLocalTime(this DateTime? dtValue)
        {
            return dtValue?.ToLocalTime();
        }
    }
}
