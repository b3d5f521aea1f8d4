// Stand-in for GeoCoordinatePortable's GeoCoordinate: only the members the app calls.
// A point in decimal degrees; GetDistanceTo gives the great-circle (haversine) distance in metres.
using System;

namespace GeoCoordinatePortable
{
    public class GeoCoordinate
    {
        /// <summary>
        /// The earth's radius in metres used for distances.
        /// </summary>
        private const double EARTH_RADIUS_METERS = 6376500.0;

        /// <summary>
        /// Throws ArgumentOutOfRangeException for a latitude outside ±90 or a longitude outside ±180.
        /// </summary>
        public GeoCoordinate(double dLatitude, double dLongitude)
        {
            if (double.IsNaN(dLatitude) || dLatitude < -90.0 || dLatitude > 90.0)
            {
                throw new ArgumentOutOfRangeException(nameof(dLatitude), "Argument must be in range of -90 to 90");
            }
            if (double.IsNaN(dLongitude) || dLongitude < -180.0 || dLongitude > 180.0)
            {
                throw new ArgumentOutOfRangeException(nameof(dLongitude), "Argument must be in range of -180 to 180");
            }
            Latitude = dLatitude;
            Longitude = dLongitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        /// <summary>
        /// The great-circle distance to the other point, in metres.
        /// </summary>
        public double GetDistanceTo(GeoCoordinate oOther)
        {
            if (oOther == null)
            {
                throw new ArgumentException("Argument other must not be null", nameof(oOther));
            }
            double dLat1 = Latitude * Math.PI / 180.0;
            double dLat2 = oOther.Latitude * Math.PI / 180.0;
            double dHalfLat = (dLat2 - dLat1) / 2.0;
            double dHalfLon = (oOther.Longitude - Longitude) * Math.PI / 360.0;
            double dA = Math.Sin(dHalfLat) * Math.Sin(dHalfLat) + Math.Cos(dLat1) * Math.Cos(dLat2) * Math.Sin(dHalfLon) * Math.Sin(dHalfLon);
            return EARTH_RADIUS_METERS * 2.0 * Math.Atan2(Math.Sqrt(dA), Math.Sqrt(1.0 - dA));
        }
    }
}
