using BririDex.Shared.Core.Geolocation;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.HandleGPS
{
    /// <summary>
    /// HandleGPS request: the session's current position as OTA text (empty when there is no fix).
    /// </summary>
    public class HandleGPSRequestPayload : BasePayload
    {
        /// <summary>
        /// Takes the position's latitude, longitude and time; a null position leaves them empty.
        /// </summary>
        public HandleGPSRequestPayload(IGeolocationPosition oPosition)
        {
            Latitude = (oPosition != null) ? oPosition.ToOTALatitude() : "";
            Longitude = (oPosition != null) ? oPosition.ToOTALongitude() : "";
            GpsTime = (oPosition != null) ? oPosition.Timestamp.DateTime.ToOTADate() : "";
        }

        public long SessionID { get; set; }

        public string Latitude { get; set; }

        public string Longitude { get; set; }

        public string GpsTime { get; set; }
    }
}
