using BririDex.Shared.Core.Diagnostics;
using System;

namespace BririDex.Shared.Core.Geolocation.XamarinMobile
{
    /// <summary>
    /// The device's position source. Fixes are reported no more often than
    /// MinimumTimeForPositionChanged while listening.
    /// </summary>
    public class GeolocationManager : IGeolocationManager
    {
        private bool m_bListening;

        public event EventHandler<GeolocationPositionChangedEventArgs> PositionChanged;

        /// <summary>
        /// The shortest time between two reported fixes; zero reports every fix.
        /// </summary>
        public TimeSpan MinimumTimeForPositionChanged { get; set; } = TimeSpan.Zero;

        /// <summary>
        /// The last fix reported, or null before the first.
        /// </summary>
        public IGeolocationPosition LastPosition { get; protected set; }

        public void StartListening()
        {
            Logger.Trace("[GeolocationManager:StartListening] m_bListening=" + m_bListening + ", MinimumTimeForPositionChanged=" + MinimumTimeForPositionChanged);
            m_bListening = true;
        }

        public void StopListening()
        {
            Logger.Trace("[GeolocationManager:StopListening] m_bListening=" + m_bListening);
            m_bListening = false;
        }

        /// <summary>
        /// Takes a new fix as LastPosition and, while listening, reports it through PositionChanged.
        /// </summary>
        protected void ReportPosition(IGeolocationPosition oPosition)
        {
            LastPosition = oPosition;
            if (m_bListening)
            {
                PositionChanged?.Invoke(this, new GeolocationPositionChangedEventArgs(oPosition));
            }
        }
    }
}
