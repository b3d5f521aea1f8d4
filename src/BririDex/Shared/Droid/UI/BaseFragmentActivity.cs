using Android.OS;
using Android.Support.V4.App;
using BririDex.Shared.Core.Diagnostics;
using System;
using System.Threading.Tasks;

namespace BririDex.Shared.Droid.UI
{
    /// <summary>
    /// Base of the app's screens: the Android life cycle calls the Uf* hooks. UfInitializeScreen
    /// runs once at creation, UfPopulateScreen on every resume, UfPauseScreen on every pause and
    /// UfCleanupScreen at destruction.
    /// </summary>
    public class BaseFragmentActivity : FragmentActivity
    {
        /// <summary>
        /// The app's home (root) activity type.
        /// </summary>
        public static Type HomeActivity { get; set; }

        protected override void OnCreate(Bundle oBundle)
        {
            base.OnCreate(oBundle);
            Logger.Trace("[BaseFragmentActivity:OnCreate] " + GetType().Name);
            UfInitializeScreen(oBundle);
        }

        protected override async void OnResume()
        {
            base.OnResume();
            Logger.Trace("[BaseFragmentActivity:OnResume] " + GetType().Name);
            await UfPopulateScreen();
        }

        protected override void OnPause()
        {
            Logger.Trace("[BaseFragmentActivity:OnPause] " + GetType().Name);
            UfPauseScreen();
            base.OnPause();
        }

        protected override void OnDestroy()
        {
            Logger.Trace("[BaseFragmentActivity:OnDestroy] " + GetType().Name);
            UfCleanupScreen();
            base.OnDestroy();
        }

        /// <summary>
        /// Sets up the screen (layout, title) once, when the activity is created.
        /// </summary>
        public virtual void UfInitializeScreen(Bundle oBundle)
        {
        }

        /// <summary>
        /// Fills the screen; runs on every resume, on the UI thread.
        /// </summary>
        public virtual async Task UfPopulateScreen()
        {
        }

        public virtual void UfPauseScreen()
        {
        }

        public virtual void UfCleanupScreen()
        {
        }
    }
}
