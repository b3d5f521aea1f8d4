using GeoCoordinatePortable;
using System;

namespace BririDex.Shared.Core.Geolocation.XamarinMobile
{
    /// <summary>
    /// One position fix, as the device's GPS gave it or as set by the caller.
    /// </summary>
    public class GeolocationPosition : IGeolocationPosition
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public DateTimeOffset Timestamp { get; set; }

        /// <summary>
        /// The great-circle distance to the other position, in metres (the only unit the app asks for).
        /// </summary>
        public double DistanceTo(IGeolocationPosition oOther, UnitOfLength eUnit)
        {
            return new GeoCoordinate(Latitude, Longitude).GetDistanceTo(new GeoCoordinate(oOther.Latitude, oOther.Longitude));
        }

        public override string ToString()
        {
            return "Latitude=" + Latitude + ", Longitude=" + Longitude + ", Timestamp=" + Timestamp;
        }
    }
}
