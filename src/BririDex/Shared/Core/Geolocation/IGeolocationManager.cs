using System;

namespace BririDex.Shared.Core.Geolocation
{
    /// <summary>
    /// The device's position source: fixes arrive through PositionChanged while listening.
    /// </summary>
    public interface IGeolocationManager
    {
        event EventHandler<GeolocationPositionChangedEventArgs> PositionChanged;

        IGeolocationPosition LastPosition { get; }

        void StartListening();

        void StopListening();
    }
}
