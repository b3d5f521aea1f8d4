using System.Globalization;
using System.Text.RegularExpressions;
using Android.App;
using BririDex.Shared.Core.Geolocation;
using BririDex.Shared.Core.Geolocation.XamarinMobile;
using BririDex.Shared.Core.UI.Alert;
using Newtonsoft.Json.Linq;
using QuameFen.Shared.Core.Database.Common.AppEvents;
using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.Models.AppEvents;
using QuameFen.Shared.Core.Models.Geolocation;
using QuameFen.Shared.Core.Models.Geolocation.Geofencing;
using QuameFen.Shared.Core.Models.Session;
using QuameFen.Shared.Core.UI.Alert;
using TinyIoC;

namespace Ranger.Tests
{
    public class GeolocationTests
    {
        // A drive north along one street (longitude -96.796800), into the Commerce Tower Surface lot
        // (company lot 503 of the seed, 32.776900,-96.796800) and out again; 0.0005° is 56 m.
        private const double LOT = 32.776900;
        private static readonly double[] s_dDriveIn = { 32.774100, 32.774600, 32.775100, 32.775600, 32.776100, 32.776500, 32.776800 };
        private static readonly double[] s_dDriveOut = { 32.777000, 32.777400, 32.777900, 32.778400, 32.778900, 32.779400 };

        [Fact]
        public async Task AfterLogin_PositionsArePostedOnDistanceAndOnTheTimer_AndLogged_UntilLogout()
        {
            string sFolder = TestEnvironment.NewDataFolder();
            await TestEnvironment.StoreSession();
            // Parked in the lot for 48 fixes (12 s at 250 ms), so the 10 s timer posts from there.
            string sTrack = Path.Combine(sFolder, "track.csv");
            File.WriteAllLines(sTrack, s_dDriveIn.Concat(Enumerable.Repeat(LOT, 48)).Concat(s_dDriveOut).Select(d => d.ToString("0.000000", CultureInfo.InvariantCulture) + ",-96.796800"));
            Environment.SetEnvironmentVariable("RANGER_GPS_TRACK", sTrack);
            await using BackOffice oServer = await BackOffice.Start();
            using AndroidHost oHost = AndroidHost.Start();
            ((GeolocationManager)TinyIoCContainer.Current.Resolve<IGeolocationManager>()).MinimumTimeForPositionChanged = TimeSpan.FromMilliseconds(250);
            GeolocationBackgroundModel oModel = TinyIoCContainer.Current.Resolve<GeolocationBackgroundModel>();
            oModel.DistanceThreshold = 100;
            oModel.TimeThreshold = TimeSpan.FromSeconds(10);
            try
            {
                await new SessionModel().CheckLogin();
                await TestEnvironment.WaitFor(() => Task.FromResult(Posted(oServer).Length == 4), 25);
                await new SessionEventMessage() { SessionEvent = SessionEvent.Logout }.PublishAsync();
                await Task.Delay(1500);

                // Two posts driving in (each 111 m on), one from the timer while parked, one driving
                // out; the rest of the drive (another 111 m) comes after Logout and is not posted.
                Assert.Equal(new[] { "32.775100", "32.776100", "32.776900", "32.777900" }, Posted(oServer));
                lock (oServer.Store.Lock)
                {
                    Assert.All(oServer.Store.Collection("gpsPositions"), p => Assert.Equal((1001L, "-96.796800"), ((long)p["sessionID"], (string)p["longitude"])));
                }
                List<string> oLogged = (await new AppEventModel().GetAppEvents(AppEventPriorityType.Informative))
                    .Where(e => e.Subject == "Location Update" && !e.Description.Contains("No Fix"))
                    .Select(e => Regex.Match(e.Description, @"^Success=True, Pos=([\d.]+),-96\.7968, Time=").Groups[1].Value).ToList();
                Assert.Equal(new[] { "32.7779", "32.7769", "32.7761", "32.7751" }, oLogged);
            }
            finally
            {
                await new SessionEventMessage() { SessionEvent = SessionEvent.Logout }.PublishAsync();
                Environment.SetEnvironmentVariable("RANGER_GPS_TRACK", null);
                // Later tests get a device without this drive's last fix, and the model's defaults.
                TinyIoCContainer.Current.Register<IGeolocationManager>(new GeolocationManager());
                oModel.DistanceThreshold = 1609;
                oModel.TimeThreshold = TimeSpan.FromSeconds(120);
            }
        }

        [Fact]
        public async Task Thresholds_ZeroTimeTurnsTimerOffWithoutThrowing_ResetLeavesAStoppedTimerStopped_ShortDistanceIsOff()
        {
            TestEnvironment.NewDataFolder();
            Environment.SetEnvironmentVariable("RANGER_HOST_URL", "http://127.0.0.1:1");
            ProbeModel oModel = new ProbeModel();
            try
            {
                oModel.DistanceThreshold = 99;
                Assert.Equal(0, oModel.DistanceThreshold);
                oModel.DistanceThreshold = 100;
                Assert.Equal(100, oModel.DistanceThreshold);

                // A new interval on a timer that never started leaves it stopped.
                oModel.TimeThreshold = TimeSpan.FromSeconds(10);
                Assert.Equal((false, 10000.0), (oModel.TimerRunning, oModel.TimerInterval));
                await oModel.Start();
                Assert.True(oModel.TimerRunning);

                // Under 10 s is 0 = off: the running timer stops, and pushes neither throw nor restart it.
                oModel.TimeThreshold = TimeSpan.FromSeconds(9);
                Assert.Equal((TimeSpan.Zero, false), (oModel.TimeThreshold, oModel.TimerRunning));
                await oModel.Push();
                Assert.False(oModel.TimerRunning);

                // A tick still in flight at Logout pushes after the stop: the timer stays stopped.
                oModel.TimeThreshold = TimeSpan.FromSeconds(10);
                await oModel.Start();
                await oModel.Stop();
                await oModel.Push();
                Assert.False(oModel.TimerRunning);
            }
            finally
            {
                oModel.TimeThreshold = TimeSpan.Zero;
                oModel.DistanceThreshold = 0;
            }
        }

        [Fact]
        public async Task GeofenceMonitor_AlertGeofenceAtTheLot_EntersOnFirstFixInside_ExitsOnLeaving_ThenIsDropped()
        {
            TestEnvironment.NewDataFolder();
            using AndroidHost oHost = AndroidHost.Start();

            // The plain monitor checks at most once per 30 s: the second fix (outside) is dropped.
            GeofenceMonitor oThrottled = new GeofenceMonitor();
            Assert.True(await oThrottled.Set(new AlertGeofence(Fix(LOT))));
            await oThrottled.CheckGeofences(Fix(LOT));
            await oThrottled.CheckGeofences(Fix(32.778900));
            Assert.True(oHost.WaitFor(() => Notices(oHost).Length == 1, TimeSpan.FromSeconds(5)));

            // TestMode's first fix sets a 30 m AlertGeofence around itself (the lot); then the drive.
            UnthrottledMonitor oMonitor = new UnthrottledMonitor();
            await oMonitor.TestMode(Fix(LOT));
            foreach (double dLatitude in new[] { 32.776400, 32.776800, LOT, 32.777000, 32.777400, 32.777900, 32.776900 })
            {
                await oMonitor.CheckGeofences(Fix(dLatitude));
            }

            // A position that cannot be placed (Error) notifies nothing. After the exit the fence is complete and dropped.
            Assert.Equal(GeofenceActivityStatusType.Active, await new AlertGeofence(Fix(LOT)).CheckPosition(null));
            Assert.True(oHost.WaitFor(() => Notices(oHost).Length == 7, TimeSpan.FromSeconds(5)));
            Assert.Equal(new[] { "ENTERED -->>", "OUTSIDE --", "ENTERED -->>", "INSIDE --", "INSIDE --", "EXITED <<--", "COMPLETED" }, Notices(oHost));
        }

        /// <summary>
        /// The alert geofence notices the app's alert manager has shown, in order.
        /// </summary>
        private static string[] Notices(AndroidHost oHost)
        {
            return Regex.Matches(oHost.DumpScreen(), @"(OUTSIDE --|ENTERED -->>|INSIDE --|EXITED <<--|COMPLETED) ALERT GEOFENCE").Select(m => m.Groups[1].Value).ToArray();
        }

        private static GeolocationPosition Fix(double dLatitude)
        {
            return new GeolocationPosition() { Latitude = dLatitude, Longitude = -96.796800, Timestamp = DateTimeOffset.Now };
        }

        private static string[] Posted(BackOffice oServer)
        {
            lock (oServer.Store.Lock)
            {
                return oServer.Store.Collection("gpsPositions").Select(p => (string)p["latitude"]).ToArray();
            }
        }

        /// <summary>
        /// Opens the model's timer and its start, stop and push to the threshold rules.
        /// </summary>
        private class ProbeModel : GeolocationBackgroundModel
        {
            public bool TimerRunning => PeriodicTimer.Enabled;

            public double TimerInterval => PeriodicTimer.Interval;

            public Task Start() => StartGeolocation();

            public Task Stop() => StopGeolocation();

            public Task Push() => PushPosition();
        }

        private class UnthrottledMonitor : GeofenceMonitor
        {
            public UnthrottledMonitor()
            {
                MinimumInterval = TimeSpan.Zero;
            }
        }
    }
}
