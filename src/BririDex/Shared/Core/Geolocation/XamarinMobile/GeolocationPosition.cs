using GeoCoordinatePortable;
using System;

namespace BririDex.Shared.Core.Geolocation.XamarinMobile
{
    /// <summary>
    /// One position fix, as the device's GPS gave it or as set by the caller.
    /// </summary>
    public class GeolocationPosition : IGeolocationPosition
    {
        private const double METERS_PER_KILOMETER = 1000.0;
        private const double METERS_PER_MILE = 1609.344;

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public DateTimeOffset Timestamp { get; set; }

        /// <summary>
        /// The great-circle distance to the other position, in the unit asked for.
        /// </summary>
        public double DistanceTo(IGeolocationPosition oOther, UnitOfLength eUnit)
        {
            double dMeters = new GeoCoordinate(Latitude, Longitude).GetDistanceTo(new GeoCoordinate(oOther.Latitude, oOther.Longitude));
            switch (eUnit)
            {
                case UnitOfLength.Kilometers:
                    return dMeters / METERS_PER_KILOMETER;
                case UnitOfLength.Miles:
                    return dMeters / METERS_PER_MILE;
                default:
                    return dMeters;
            }
        }

        public override string ToString()
        {
            return "Latitude=" + Latitude + ", Longitude=" + Longitude + ", Timestamp=" + Timestamp;
        }
    }
}
