using Android.App;
using Android.Content.PM;
using Android.OS;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using Shared.Droid;

namespace QuameFen.Shared.Droid.UI.AppAlerts
{
    /// <summary>
    /// The alerts screen: its layout holds the RangerAppAlertsFragment list, as the event log
    /// screen holds its list.
    /// </summary>
    [Activity(Label = "@string/ranger_general_app_name", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class RangerAppAlertsActivity : BaseFragmentActivity
    {
        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[RangerAppAlertsActivity:UfInitializeScreen]");
            SetContentView(Resource.Layout.ranger_appalerts_list_activity);
        }
    }
}
