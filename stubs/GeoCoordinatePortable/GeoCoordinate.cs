// Stand-in for GeoCoordinatePortable's GeoCoordinate: only the members the app calls.
// A point in decimal degrees; GetDistanceTo gives the great-circle (haversine) distance in metres.
using System;

namespace GeoCoordinatePortable
{
    public class GeoCoordinate
    {
        /// <summary>
        /// The mean earth radius in metres.
        /// </summary>
        private const double MEAN_EARTH_RADIUS_METERS = 6371000.0;

        private readonly double m_dLatitudeRadians;
        private readonly double m_dLongitudeRadians;

        /// <summary>
        /// A point at the given latitude and longitude, in decimal degrees.
        /// </summary>
        public GeoCoordinate(double dLatitude, double dLongitude)
        {
            m_dLatitudeRadians = dLatitude * Math.PI / 180.0;
            m_dLongitudeRadians = dLongitude * Math.PI / 180.0;
        }

        /// <summary>
        /// The great-circle distance to the other point, in metres.
        /// </summary>
        public double GetDistanceTo(GeoCoordinate oOther)
        {
            double dSinHalfLat = Math.Sin((oOther.m_dLatitudeRadians - m_dLatitudeRadians) / 2.0);
            double dSinHalfLon = Math.Sin((oOther.m_dLongitudeRadians - m_dLongitudeRadians) / 2.0);
            double dHaversine = dSinHalfLat * dSinHalfLat + Math.Cos(m_dLatitudeRadians) * Math.Cos(oOther.m_dLatitudeRadians) * dSinHalfLon * dSinHalfLon;
            return 2.0 * MEAN_EARTH_RADIUS_METERS * Math.Asin(Math.Min(1.0, Math.Sqrt(dHaversine)));
        }
    }
}
