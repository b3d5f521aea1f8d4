// Stand-in for Xamarin.Mobile's Xamarin.Geolocation.Position: only the members the app calls.
using System;

namespace Xamarin.Geolocation
{
    /// <summary>
    /// One fix of the device's GPS.
    /// </summary>
    public class Position
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public DateTimeOffset Timestamp { get; set; }
    }
}
