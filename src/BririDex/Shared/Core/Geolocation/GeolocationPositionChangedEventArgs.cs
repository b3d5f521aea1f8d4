/*
 * Carries one geolocation position to position-changed handlers; the position is set once, when
 * the args are built.
 */
using System;

namespace BririDex.Shared.Core.Geolocation
{
    public class GeolocationPositionChangedEventArgs : EventArgs
    {
        public GeolocationPositionChangedEventArgs(IGeolocationPosition oPosition)
        {
            Position = oPosition;
        }

        public IGeolocationPosition Position { get; }
    }
}
