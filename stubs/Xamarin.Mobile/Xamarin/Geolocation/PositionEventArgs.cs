// Stand-in for Xamarin.Mobile's Xamarin.Geolocation.PositionEventArgs: only the members the app calls.
using System;

namespace Xamarin.Geolocation
{
    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Position oPosition)
        {
            Position = oPosition;
        }

        public Position Position { get; }
    }
}
