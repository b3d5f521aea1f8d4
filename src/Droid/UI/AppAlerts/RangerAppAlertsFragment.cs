/*
 * Shows the list of app alerts in a fragment. The first UfPopulateForm call runs Refresh, and so
 * does each tap on the refresh menu item. Refresh shows the loading indicator, reads the alerts
 * from AppAlertModel, binds them to the list through the nested adapter and then shows the list
 * again. UfInitializeForm creates the Content and Activity groups on the ViewCoordinator, so
 * Refresh depends on it having run first. Tapping an item only traces its position.
 */
#region Using


using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.Alert;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.Lists;
using BririDex.Shared.Droid.UI.ViewCoordination;
using BririDex.Shared.Core.UI.ListCollection;
using BririDex.Shared.Droid.Utilities;

using QuameFen.Shared.Core.Database.Common;
using QuameFen.Shared.Core.Database.Common.AppAlerts;
using QuameFen.Shared.Core.Database.Common.AppEvents;
using QuameFen.Shared.Core.Integration.Gps;
using QuameFen.Shared.Core.Models.AppAlerts;
using QuameFen.Shared.Core.Models.AppEvents;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.UI.Alert;
using QuameFen.Shared.Droid.Integration.Gps;
using QuameFen.Shared.Droid.UI.AppEvents;
using QuameFen.Shared.Droid.UI.Common;
using QuameFen.Shared.Droid.Utilities;

using Shared.Droid;
#endregion


namespace QuameFen.Shared.Droid.UI.AppAlerts
{
	public class RangerAppAlertsFragment : BaseFragment
	{
		#region Properties

		/// <summary>
		/// Switches between the list (Content group) and the loading indicator (Activity group). It
		/// is created in the constructor and given its groups in UfInitializeForm.
		/// </summary>
		protected ViewCoordinator<CoordinatedViewType> ViewCoordinator { get; set; }
		/// <summary>
		/// Replaced on each Refresh and handed to a new adapter as its data.
		/// </summary>
		protected List<AppAlert> AppAlertList { get; set; }
		/// <summary>
		/// Set only after the first Refresh completes, so later UfPopulateForm calls do not reload
		/// the list.
		/// </summary>
		protected bool InitiallyPopulated { get; set; }

		#endregion


		#region Constructors

		public RangerAppAlertsFragment()
		{
			Logger.Trace("[RangerAppAlertsFragment:RangerAppAlertsFragment]");
			ViewCoordinator = new ViewCoordinator<CoordinatedViewType>();
		}
		#endregion


		#region BaseFragment

		public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
		{
			Logger.Trace("[RangerAppAlertsFragment:UfPrepareForm]");
			return oInflater.Inflate(Resource.Layout.ranger_appalerts_list_fragment, oContainer, false);
		}
		public override void UfInitializeForm(View view, Bundle savedInstanceState)
		{
			Logger.Trace("[RangerAppAlertsFragment:UfInitializeForm]");
			// Sets the labels of the shared loading indicator inside this fragment's view; the
			// builder instance itself is not kept.
			new RangerActivityIndicatorBuilder(View).SetTopLabel("Loading").SetBottomLabel("Please Wait...");
			ViewCoordinator.PlatformNavigation = new AndroidNavigation { Activity = (BaseFragmentActivity)Activity };
			// The list view forms the Content group and the shared indicator forms the Activity
			// group; ShowGroup then chooses which of the two is visible.
			ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Content, new AndroidView { View = View.FindViewById(Resource.Id.appalerts_list_fragment_list) }, true));
			ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Activity, new AndroidView { View = View.FindViewById(Resource.Id.ranger_shared_activityindicator_main) }));
			// The list is visible until Refresh puts the indicator up.
			ViewCoordinator.ShowGroup(CoordinatedViewType.Content);

			try
			{
				ListView oListView = View.FindViewById<ListView>(Resource.Id.appalerts_list_fragment_list);
				oListView.ItemClick += async (sender, e) =>
				{
					// EventLimiter drops clicks on this list that follow a previous click too
					// closely, so a rapid double tap is handled once.
					if (EventLimiter.IsEventTooSoon(oListView) == false)
					{
						Logger.Trace("[Patrols.ListFragment:UfInitializeForm:ItemClick] Position=" + e.Position);
					}
				};
			}
			catch(Exception oEx)
			{
				Logger.Trace("[RangerAppAlertsFragment:UfInitializeForm] EXCEPTION E=" + oEx);
			}

		}
		public override async Task UfPopulateForm()
		{
			Logger.Trace("[RangerAppAlertsFragment:UfPopulateForm]");
			// Only the first call loads data. The flag is set after the await, so it stays false
			// if Refresh throws.
			if(InitiallyPopulated == false)
			{
				await Refresh();
				InitiallyPopulated = true;
			}
		}

		#endregion

		
		#region Action Bar Menu

		protected override bool HasActionBarMenu()
		{
			return true;
		}
		protected override int GetActionBarMenu()
		{
			return Resource.Menu.ranger_menu_refresh;
		}
		protected override bool HandleActionBarMenu(IMenuItem oItem)
		{
			bool bResult = false;

			Logger.Trace("[RangerAppAlertsFragment:HandleActionBarMenu]");
			if(oItem.ItemId == Resource.Id.ranger_menu_item_refresh)
			{
				// Returns true at once while the refresh runs asynchronously on the UI thread,
				// where the views and the adapter are changed.
				Activity.RunOnUiThread(async () => { await Refresh(); });
				bResult = true;
			}

			return bResult;
		}

		#endregion
		
		#region Refresh Support

		/// <summary>
		/// Always returns true. The 500 ms delay keeps the indicator on screen for at least half a
		/// second, even when the load finishes immediately.
		/// </summary>
		protected async Task<bool> Refresh()
		{
			Logger.Trace("[RangerAppAlertsFragment:Refresh]");

			ViewCoordinator.ShowGroup(CoordinatedViewType.Activity);
			await Task.Delay(500);

			AppAlertModel oAppAlertModel = new AppAlertModel();
			AppAlertList = await oAppAlertModel.GetAppAlerts();

			ListView oListView = View.FindViewById<ListView>(Resource.Id.appalerts_list_fragment_list);
			// If the list view is not found, the alerts are still stored in AppAlertList but
			// nothing is bound.
			if(oListView != null)
			{
				oListView.SetAdapter(new AppAlertListAdapter { AdapterData = AppAlertList, AdapterContext = Activity });
			}
			ViewCoordinator.ShowGroup(CoordinatedViewType.Content);


			return true;
		}

		#endregion


		#region AppAlertListAdapter

		/// <summary>
		/// Fills the three text lines of each list row from one AppAlert.
		/// </summary>
		protected class AppAlertListAdapter : BaseListCollectionAdapter<AppAlert>
		{
			public override int GetItemViewType(int position)
			{
				// Every row reports the same layout id as its view type, so all rows share one
				// layout.
				return Resource.Layout.ranger_appalerts_list_fragment_listitem;
			}
			public override View PopulateView(int iPosition, View oView, ViewGroup parent)
			{
				Logger.Trace("[RangerAppAlertsFragment:AppEventListAdapter:PopulateView] iPosition=" + iPosition);

				// A row whose item is not an AppAlert, such as a null entry, is returned
				// unchanged.
				if (this[iPosition] is AppAlert oItem)
				{
					Logger.Trace("[RangerAppAlertsFragment:AppEventListAdapter:PopulateView] oItem=" + oItem);

					TextView oLine1Text = oView.FindViewById<TextView>(Resource.Id.ranger_appalerts_list_fragment_listitem_text_line1);
					if (oLine1Text != null)
					{
						oLine1Text.Text = StringUtilities.ForceString(oItem.Title);
					}
					TextView oLine2Text = oView.FindViewById<TextView>(Resource.Id.ranger_appalerts_list_fragment_listitem_text_line2);
					if (oLine2Text != null)
					{
						oLine2Text.Text = 	StringUtilities.ForceString(oItem.Message);
					}
					TextView oLine3Text = oView.FindViewById<TextView>(Resource.Id.ranger_appalerts_list_fragment_listitem_text_line3);
					if (oLine3Text != null)
					{
						// Line three joins the internal id with the creation time: abbreviated
						// weekday, abbreviated month, day, then 12-hour time with seconds and the
						// AM/PM marker, all after "ID #<id> created ".
						oLine3Text.Text = "ID #" + oItem.AppAlertInternalID.ToString() + " created " + oItem.CreatedDate.ToString("ddd, MMM d @ h:mm:ss tt");
					}
				}
				Logger.Trace("[RangerAppAlertsFragment:AppEventListAdapter:PopulateView] Done");


				return oView;
			}
		}
		#endregion

	}
}
