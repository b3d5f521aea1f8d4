using Android.OS;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.Alert;
using QuameFen.Shared.Core.Models.AppAlerts;
using QuameFen.Shared.Core.UI.Alert;

namespace QuameFen.Shared.Droid.UI.Alert
{
    /// <summary>
    /// The app's one alert manager: shows each alert as a notice over the screen, and keeps the
    /// alerts of the logged kinds (TimedAndLogged, and Home, which the violation updates use in
    /// place of TimedAndLogged when the alert concerns the violation on screen) as AppAlert rows
    /// for the alerts screen.
    /// </summary>
    public class RangerAlertManager : IAlertManager<RangerAlertType>
    {
        /// <summary>
        /// Shows the notice from any thread (it is posted to the UI thread) and stores a logged kind.
        /// The app has no other alert listeners, so bPostToAllListeners changes nothing.
        /// </summary>
        public void Notify(string sTitle, string sMessage, RangerAlertType eType, AlertPriority ePriority, bool bPostToAllListeners = false)
        {
            Logger.Trace("[RangerAlertManager:Notify] sTitle=" + sTitle + ", eType=" + eType + ", ePriority=" + ePriority);

            new Handler(Looper.MainLooper).Post(() =>
            {
                Toast.MakeText(Android.App.Application.Context, sTitle + "\n" + sMessage, ToastLength.Long).Show();
            });

            if (eType == RangerAlertType.TimedAndLogged || eType == RangerAlertType.Home)
            {
                // Stored in the background; AppAlertModel.Add logs its own failures
                new AppAlertModel().Add(sTitle, sMessage);
            }
        }
    }
}
