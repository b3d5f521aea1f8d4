namespace QuameFen.Shared.Core.WebServices.PrivateProperty.Common
{
    /// <summary>
    /// Where and when a violation was recorded: OTA latitude and longitude text and the fix time.
    /// </summary>
    public class GPSDataObject
    {
        public string Latitude { get; set; }

        public string Longitude { get; set; }

        public string GpsTime { get; set; }
    }
}
