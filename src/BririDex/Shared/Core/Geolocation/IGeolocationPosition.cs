using System;

namespace BririDex.Shared.Core.Geolocation
{
    /// <summary>
    /// One position fix.
    /// </summary>
    public interface IGeolocationPosition
    {
        double Latitude { get; }

        double Longitude { get; }

        DateTimeOffset Timestamp { get; }

        /// <summary>
        /// The great-circle distance to the other position, in the unit asked for.
        /// </summary>
        double DistanceTo(IGeolocationPosition oOther, UnitOfLength eUnit);
    }
}
