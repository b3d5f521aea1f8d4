using Android.App;
using Android.Runtime;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Environment;
using BririDex.Shared.Core.Geolocation;
using BririDex.Shared.Core.Geolocation.XamarinMobile;
using BririDex.Shared.Droid.Environment;
using System;
using TinyIoC;

namespace BririDex.Shared.Droid.App
{
    /// <summary>
    /// Base of the app's Android application: at creation it registers the application info and
    /// the one geolocation manager of the app.
    /// </summary>
    public class BaseApplication : Application
    {
        public BaseApplication(IntPtr oHandle, JniHandleOwnership eOwnership) : base(oHandle, eOwnership)
        {
        }

        /// <summary>
        /// Set by the first (root) activity once it has started.
        /// </summary>
        public bool IsRootActivityInitialized { get; set; }

        public override void OnCreate()
        {
            base.OnCreate();
            Logger.Trace("[BaseApplication:OnCreate]");

            RegisterApplicationInfo();
            RegisterGeolocationManager();
        }

        /// <summary>
        /// Registers the platform's names; an app replaces this with its own names.
        /// </summary>
        protected virtual void RegisterApplicationInfo()
        {
            Logger.Trace("[BaseApplication:RegisterApplicationInfo]");
            TinyIoCContainer.Current.Register<IPlatformApplicationInfo>((c, p) => new AndroidApplicationInfo(this));
        }

        /// <summary>
        /// Registers one GeolocationManager as the app's IGeolocationManager.
        /// </summary>
        protected virtual void RegisterGeolocationManager()
        {
            Logger.Trace("[BaseApplication:RegisterGeolocationManager]");
            TinyIoCContainer.Current.Register<IGeolocationManager>(new GeolocationManager());
        }
    }
}
