using Android.Content.PM;
using Android.OS;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.App;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Core.Models.Session;
using Shared.Droid;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace QuameFen.Shared.Droid.UI.Splash
{
    /// <summary>
    /// Splash screen that shows the version label, waits for the animation, checks the saved login
    /// off the UI thread, then closes itself.
    /// </summary>
    public class RangerSplashActivity : BaseFragmentActivity
    {
        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[RangerSplashActivity:UfInitializeScreen]");

            // Needed to avoid metadata conflicts - since the BaseApplication looks at HomeActivity to get the manifest meta data information
            // and then it is over written by the base UfInitializeScreen.
            BaseFragmentActivity.HomeActivity = GetType();

            // The root-activity flag is only set when the application derives from
            // BaseApplication; any other application type is left as is.
            if (Application is BaseApplication)
            {
                ((BaseApplication)Application).IsRootActivityInitialized = true;
            }
            // Create your application here
            SetContentView(Resource.Layout.ranger_splash_activity);
        }

        public async override Task UfPopulateScreen()
        {
            Logger.Trace("[RangerSplashActivity:UfPopulateScreen]");

           // Appended after the version, so the label reads the version prefix, the version name,
           // a space, then this modifier.
           string sModifier = "TEST"; 
            // Get the Package Version
            // We can't use this.GetAppVersion() because it is in the Shared.Droid project
            string sVersionName = PackageManager.GetPackageInfo(PackageName, 0).VersionName;

            // Find the version text view control and set it to the version number
            Android.Widget.TextView oVersionTextView = FindViewById<Android.Widget.TextView>(Resource.Id.splash_version_text);
            // A layout without the version text view still works; the label is skipped.
            if (oVersionTextView != null)
            {
                oVersionTextView.Text = GetString(Resource.String.ranger_general_version_prefix) + sVersionName + " " + sModifier;
            }

            // Spin up a Thread to the check the login
            ThreadPool.QueueUserWorkItem(async o =>
            {
                // Running the check on a pool thread keeps the 2.5 second delay and the session
                // lookup off the UI thread.
                await CheckLogin();
            });
        }

        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerSplashActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerSplashActivity:UfCleanupScreen]");
        }

        /// <summary>
        /// Finish runs after whichever handler was chosen, so the splash never stays on the back
        /// stack. Override the handlers to open the next screen.
        /// </summary>
        protected async Task CheckLogin()
        {
            // Give the animation Delay
            await Task.Delay(2500);

            SessionModel oSessionController = new SessionModel();
            if (await oSessionController.CheckLogin() == true)
            {
                await HandleAlreadyLoggedIn();
            }
            else
            {
                await HandleNotLoggedIn();
            }

            // Switch the Activity if we're invoked
            Finish();
        }

        /// <summary>
        /// The base handlers only log. Finish still follows when they return.
        /// </summary>
        protected virtual async Task HandleAlreadyLoggedIn()
        {
            Logger.Trace("[RangerSplashActivity:HandleAlreadyLoggedIn] Logged In");
        }

        protected virtual async Task HandleNotLoggedIn()
        {
            Logger.Trace("[RangerSplashActivity:HandleNotLoggedIn] NOT Logged In");
        }
    }
}
