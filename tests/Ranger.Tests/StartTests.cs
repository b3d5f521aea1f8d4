using Android.App;
using BririDex.Shared.Core.Environment;
using BririDex.Shared.Core.Geolocation;
using BririDex.Shared.Core.Geolocation.XamarinMobile;
using BririDex.Shared.Droid.App;
using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Droid.App;
using QuameFen.Shared.Droid.UI.Splash;
using TinyIoC;

namespace Ranger.Tests
{
    public class StartTests
    {
        [Fact]
        public void Start_RegistersNamesFromStringsAndOneEightSecondGeolocationManager()
        {
            TestEnvironment.NewDataFolder();
            using AndroidHost oHost = AndroidHost.Start();

            Assert.IsType<RangerApplication>(oHost.Application);
            // An ApplicationInfo built with null still reads the host's names, and HostSystem is
            // TEST here.
            ApplicationInfo oInfo = new ApplicationInfo(null);
            Assert.Equal(("QuameFen", "QuameFen", "Ranger", "TEST"), (oInfo.CompanyName, oInfo.CompanyShortName, oInfo.AppShortName, oInfo.HostSystem));
            GeolocationManager oGps = Assert.IsType<GeolocationManager>(TinyIoCContainer.Current.Resolve<IGeolocationManager>());
            Assert.Equal(TimeSpan.FromSeconds(8), oGps.MinimumTimeForPositionChanged);
            // Resolving twice gives the same object, so one manager is shared.
            Assert.Same(oGps, TinyIoCContainer.Current.Resolve<IGeolocationManager>());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task Splash_ShowsVersionThenChecksSavedSessionAndFinishes(bool bSavedSession)
        {
            TestEnvironment.NewDataFolder();
            if (bSavedSession)
            {
                await TestEnvironment.StoreSession();
            }
            int iLogins = 0;
            // Counts Login events with Interlocked, so the count stays right if Login is published
            // on another thread.
            SessionEventMessage.Subscribe<SessionEventMessage>(m => Interlocked.Increment(ref iLogins), m => m.SessionEvent == SessionEvent.Login);
            using AndroidHost oHost = AndroidHost.Start();
            System.Diagnostics.Stopwatch oClock = System.Diagnostics.Stopwatch.StartNew();

            Activity oSplash = Assert.IsType<RangerSplashActivity>(oHost.StartActivity());
            Assert.Contains("TextView @id/splash_version_text \"Version 1.0 TEST\"", oHost.DumpScreen());
            Assert.True(((BaseApplication)oHost.Application).IsRootActivityInitialized);

            Assert.True(oHost.WaitForFinish(oSplash, TimeSpan.FromSeconds(10)));
            // The splash stays up at least 2.4 seconds before it finishes.
            Assert.InRange(oClock.Elapsed.TotalSeconds, 2.4, 10);
            // Login is published only when a session was saved beforehand.
            Assert.Equal(bSavedSession ? 1 : 0, iLogins);
            // After the splash finishes, no activity is left open.
            Assert.Contains("activity: none", oHost.DumpScreen());
        }
    }
}
