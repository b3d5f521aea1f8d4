// Stand-in for Xamarin.Mobile's Xamarin.Geolocation.Geolocator (the device's GPS): only the members
// the app calls. While listening it replays the track file named by the RANGER_GPS_TRACK setting,
// one "latitude,longitude" line (decimal degrees, invariant culture; '#' starts a comment line) per
// fix: each fix comes minTime milliseconds after the previous one (the first one minTime after the
// start, as a GPS needs time for its first fix), stamped with the time it is reported, and a fix
// closer than minDistance metres to the last one reported is skipped. Without a track no fix comes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using GeoCoordinatePortable;

namespace Xamarin.Geolocation
{
    public class Geolocator
    {
        public const string TRACK_SETTING = "RANGER_GPS_TRACK";

        private CancellationTokenSource m_oListening;

        public event EventHandler<PositionEventArgs> PositionChanged;

        /// <summary>
        /// Starts reporting fixes at most every iMinTime milliseconds, each at least dMinDistance
        /// metres from the last one reported. Throws InvalidOperationException when already listening.
        /// </summary>
        public void StartListening(int iMinTime, double dMinDistance)
        {
            if (m_oListening != null)
            {
                throw new InvalidOperationException("This Geolocator is already listening");
            }
            m_oListening = new CancellationTokenSource();
            List<Position> oTrack = ReadTrack(Environment.GetEnvironmentVariable(TRACK_SETTING));
            CancellationToken oToken = m_oListening.Token;
            Task.Run(() => Replay(oTrack, Math.Max(0, iMinTime), dMinDistance, oToken));
        }

        public void StopListening()
        {
            m_oListening?.Cancel();
            m_oListening = null;
        }

        private async Task Replay(List<Position> oTrack, int iMinTime, double dMinDistance, CancellationToken oToken)
        {
            Position oLastReported = null;
            foreach (Position oFix in oTrack)
            {
                try
                {
                    await Task.Delay(iMinTime, oToken);
                }
                catch (TaskCanceledException)
                {
                    return;
                }
                if (oToken.IsCancellationRequested)
                {
                    return;
                }
                if (oLastReported != null && dMinDistance > 0 && new GeoCoordinate(oLastReported.Latitude, oLastReported.Longitude).GetDistanceTo(new GeoCoordinate(oFix.Latitude, oFix.Longitude)) < dMinDistance)
                {
                    continue;
                }
                oFix.Timestamp = DateTimeOffset.Now;
                oLastReported = oFix;
                PositionChanged?.Invoke(this, new PositionEventArgs(oFix));
            }
        }

        private static List<Position> ReadTrack(string sFile)
        {
            List<Position> oTrack = new List<Position>();
            if (string.IsNullOrEmpty(sFile) || !File.Exists(sFile))
            {
                Console.Error.WriteLine("[Geolocator] no track file (" + TRACK_SETTING + "=" + sFile + "): no fix");
                return oTrack;
            }
            foreach (string sLine in File.ReadAllLines(sFile))
            {
                string sText = sLine.Trim();
                if (sText.Length == 0 || sText.StartsWith("#"))
                {
                    continue;
                }
                string[] oParts = sText.Split(',');
                oTrack.Add(new Position()
                {
                    Latitude = double.Parse(oParts[0], CultureInfo.InvariantCulture),
                    Longitude = double.Parse(oParts[1], CultureInfo.InvariantCulture)
                });
            }
            return oTrack;
        }
    }
}
