/*
 * Hosts the app events screen. It sets the action bar title to the app name and inflates the
 * activity layout, while the populate, pause and cleanup hooks only trace. Because it declares
 * orientation and screen size changes as handled, the activity is not recreated on rotation.
 */
#region Using Directives

using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.OS;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.ViewCoordination;
using BririDex.Shared.Droid.UI.Lists;

using QuameFen.Shared.Core.Database.Common.AppEvents;
using QuameFen.Shared.Core.Models.AppEvents;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.UI.Alert;
using QuameFen.Shared.Droid.Integration.Gps;

using Shared.Droid;

#endregion


namespace QuameFen.Shared.Droid.UI.AppEvents
{
	[Activity(Label = "@string/ranger_general_app_name", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class RangerAppEventsActivity : BaseFragmentActivity
	{
		#region Screen Methods

		public override void UfInitializeScreen(Bundle oBundle)
		{
			Logger.Trace("[RangerAppEventsActivity:UfInitializeScreen]");

			// The title is set before SetContentView; nothing in this class fills the list.
			ActionBar.Title = Resources.GetString(Resource.String.ranger_general_app_name);
			SetContentView(Resource.Layout.ranger_appevents_list_activity);
		}
		public override async Task UfPopulateScreen()
		{
			Logger.Trace("[RangerAppEventsActivity:UfPopulateScreen]");
		}
		public override void UfPauseScreen()
		{
			Logger.Trace("[RangerAppEventsActivity:UfPauseScreen]");
		}
		public override void UfCleanupScreen()
		{
			Logger.Trace("[RangerAppEventsActivity:UfCleanupScreen]");
		}

		#endregion
	}
}
