using BririDex.Shared.Core.Diagnostics;
using System;
using Xamarin.Geolocation;

namespace BririDex.Shared.Core.Geolocation.XamarinMobile
{
    /// <summary>
    /// The device's position source, fed by Xamarin.Mobile's Geolocator. Fixes are reported no
    /// more often than MinimumTimeForPositionChanged while listening.
    /// </summary>
    public class GeolocationManager : IGeolocationManager
    {
        private bool m_bListening;

        private Geolocator m_oGeolocator;

        public event EventHandler<GeolocationPositionChangedEventArgs> PositionChanged;

        /// <summary>
        /// The shortest time between two reported fixes; zero reports every fix.
        /// </summary>
        public TimeSpan MinimumTimeForPositionChanged { get; set; } = TimeSpan.Zero;

        /// <summary>
        /// The last fix reported, or null before the first.
        /// </summary>
        public IGeolocationPosition LastPosition { get; protected set; }

        /// <summary>
        /// Starts the device's GPS, paced by MinimumTimeForPositionChanged; does nothing while
        /// already listening.
        /// </summary>
        public void StartListening()
        {
            Logger.Trace("[GeolocationManager:StartListening] m_bListening=" + m_bListening + ", MinimumTimeForPositionChanged=" + MinimumTimeForPositionChanged);
            if (m_bListening)
            {
                return;
            }
            m_bListening = true;
            m_oGeolocator = new Geolocator();
            m_oGeolocator.PositionChanged += Geolocator_PositionChanged;
            m_oGeolocator.StartListening((int)MinimumTimeForPositionChanged.TotalMilliseconds, 0);
        }

        /// <summary>
        /// Stops the device's GPS; no fix is reported afterwards.
        /// </summary>
        public void StopListening()
        {
            Logger.Trace("[GeolocationManager:StopListening] m_bListening=" + m_bListening);
            m_bListening = false;
            if (m_oGeolocator != null)
            {
                m_oGeolocator.PositionChanged -= Geolocator_PositionChanged;
                m_oGeolocator.StopListening();
                m_oGeolocator = null;
            }
        }

        private void Geolocator_PositionChanged(object sender, PositionEventArgs e)
        {
            ReportPosition(new GeolocationPosition() { Latitude = e.Position.Latitude, Longitude = e.Position.Longitude, Timestamp = e.Position.Timestamp });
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
