/*
 * Android application class that, at process start, runs the base setup and then fills the TinyIoC
 * container with one instance each of the outbox, local file system, Dropbox, camera, push and
 * geolocation models plus the alert manager. It also overrides two base registration hooks: one
 * shortens the geolocation manager's minimum time between position changes to 8 seconds, and one
 * registers a factory for the app info. Other code, such as the camera, resolves these same
 * instances from the container.
 */
using Android.Runtime;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Environment;
using BririDex.Shared.Core.Geolocation;
using BririDex.Shared.Core.Geolocation.XamarinMobile;
using BririDex.Shared.Core.IO;
using BririDex.Shared.Core.UI.Alert;

using BririDex.Shared.Droid.App;

using QuameFen.Shared.Core.FileSystem;
using QuameFen.Shared.Core.Models.Dropbox;
using QuameFen.Shared.Core.Models.Geolocation;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Shared.Core.Models.PrivateProperty.Patrols;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using QuameFen.Shared.Core.Models.Push;
using QuameFen.Shared.Core.UI.Alert;
using QuameFen.Shared.Droid.FileSystem;
using QuameFen.Shared.Droid.Integration.Camera;
using QuameFen.Shared.Droid.UI.Alert;

using System;

using TinyIoC;

namespace QuameFen.Shared.Droid.App
{
    public class RangerApplication : BaseApplication
    {
        /// <summary>
        /// Xamarin.Android needs this (IntPtr, JniHandleOwnership) constructor so the runtime can
        /// create the application object from the Java side.
        /// </summary>
        public RangerApplication(IntPtr handle, JniHandleOwnership ownerShip) : base(handle, ownerShip)
        {
            Console.WriteLine("[RangerApplication:RangerApplication]");
        }

        public override void OnCreate()
        {
            // Base setup runs before any of the registrations below.
            base.OnCreate();

            Logger.Trace("[RangerApplication:OnCreate]");

            // One instance each; the background models start on the session's Login
            OutboxBackgroundModel oOutbox = new OutboxBackgroundModel();
            // Each key is paired with a factory lambda, so a fresh ViolationModel or PatrolModel
            // is built each time the outbox invokes it rather than one shared model.
            oOutbox.RegisterSender("QuameFen.Shared.Core.Models.PrivateProperty.Violations.OutboxMessages", () => new ViolationModel());
            oOutbox.RegisterSender("QuameFen.Shared.Core.Models.PrivateProperty.Patrols.OutboxMessages", () => new PatrolModel());
            // Registering an instance makes TinyIoC return this same object on every Resolve of
            // its concrete type.
            TinyIoCContainer.Current.Register(oOutbox);
            // Registered under the interface, so resolvers must ask for ILocalFileSystem; building
            // it now creates the Upload, Download and Log folders at startup.
            TinyIoCContainer.Current.Register<ILocalFileSystem>(new AndroidLocalFileSystem());
            TinyIoCContainer.Current.Register(new DropboxBackgroundModel());
            TinyIoCContainer.Current.Register(new AndroidCamera());
            TinyIoCContainer.Current.Register(new PushBackgroundModel());
            TinyIoCContainer.Current.Register(new GeolocationBackgroundModel());

            // The one alert manager: shows notices and keeps the logged kinds for the alerts screen
            TinyIoCContainer.Current.Register<IAlertManager<RangerAlertType>>(new RangerAlertManager());
        }

        protected override void RegisterGeolocationManager()
        {
            // Call Base Implementation
            base.RegisterGeolocationManager();

            // Any failure here is only traced so that it does not stop application startup.
            try
            {
                // Change the Time between now and the future - helps prevent GPS Throttling of the Galaxy S4
                var geolocationManager = TinyIoCContainer.Current.Resolve<IGeolocationManager>() as GeolocationManager;
                if (geolocationManager != null)
                {
                    // Seconds
                    geolocationManager.MinimumTimeForPositionChanged = TimeSpan.FromSeconds(8);
                }
            }
            catch (Exception e)
            {
                Logger.Trace("[RangerApplication:RegisterGeolocationManager] EXCEPTION E=" + e);
            }
        }

        /// <summary>
        /// Registers the Application Info
        /// </summary>
        protected override void RegisterApplicationInfo()
        {
            // Register the Platform Service
            TinyIoCContainer.Current.Register<IPlatformApplicationInfo>(((c, p) => new QuameFen.Shared.Droid.Environment.RangerApplicationInfo(this)));

            Logger.Trace("[RangerApplication:RegisterApplicationInfo] ApplicationInfo=" + new ApplicationInfo(null));
        }
    }
}
