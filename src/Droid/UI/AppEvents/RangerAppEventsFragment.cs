/*
 * Shows the app event log as a list and lets the user upload a tapped entry. The first
 * UfPopulateForm call runs Refresh, and so does each tap on the refresh menu item. Refresh shows
 * the loading indicator, loads Verbose-priority events from AppEventModel, binds them to the list
 * and shows the list again. When a row is tapped, it is looked up in AppEventList by position.
 * After a Yes in the confirmation dialog, the entry is sent with AppEventModel.RemoteLog and the
 * outcome is reported through the alert manager resolved from TinyIoC.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.Alert;
using BririDex.Shared.Core.UI.ViewCoordination;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.Lists;
using BririDex.Shared.Droid.UI.ViewCoordination;
using QuameFen.Shared.Core.Database.Common.AppEvents;
using QuameFen.Shared.Core.Integration.Gps;
using QuameFen.Shared.Core.Models.AppEvents;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.UI.Alert;
using QuameFen.Shared.Droid.Integration.Gps;
using QuameFen.Shared.Droid.UI.Common;
using QuameFen.Shared.Droid.Utilities;
using Shared.Droid;
#endregion


namespace QuameFen.Shared.Droid.UI.AppEvents
{
	public class RangerAppEventsFragment : BaseFragment
	{

		#region Properties

		protected ViewCoordinator<CoordinatedViewType> ViewCoordinator { get; set; }
		/// <summary>
		/// Holds the list last loaded by Refresh. Item clicks index into it, so it has to match the
		/// list the adapter shows.
		/// </summary>
		protected List<AppEvent> AppEventList { get; set; }
		/// <summary>
		/// Set only after the first Refresh completes, so later UfPopulateForm calls keep the
		/// loaded list.
		/// </summary>
		protected bool InitiallyPopulated { get; set; }

		#endregion


		#region Constructors

		public RangerAppEventsFragment()
		{
			Logger.Trace("[RangerAppEventsFragment:RangerAppEventsFragment]");
			ViewCoordinator = new ViewCoordinator<CoordinatedViewType>();
		}
		#endregion


		#region BaseFragment

		public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle)
		{
			Logger.Trace("[RangerAppEventsFragment:UfPrepareForm]");
			return oInflater.Inflate(Resource.Layout.ranger_appevents_list_fragment, oContainer, false);
		}
		public override void UfInitializeForm(View view, Bundle savedInstanceState)
		{
			Logger.Trace("[RangerAppEventsFragment:UfInitializeForm]");
			new RangerActivityIndicatorBuilder(View).SetTopLabel("Loading").SetBottomLabel("Please Wait...");
			ViewCoordinator.PlatformNavigation = new AndroidNavigation { Activity = (BaseFragmentActivity)Activity };
			// The list view forms the Content group and the shared indicator forms the Activity
			// group; ShowGroup chooses which of the two is visible.
			ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Content, new AndroidView { View = View.FindViewById(Resource.Id.appevents_list_fragment_list) }, true));
			ViewCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Activity, new AndroidView { View = View.FindViewById(Resource.Id.ranger_shared_activityindicator_main) }));
			ViewCoordinator.ShowGroup(CoordinatedViewType.Content);

			try
			{
				ListView oListView = View.FindViewById<ListView>(Resource.Id.appevents_list_fragment_list);
				oListView.ItemClick += (sender, e) =>
				{
					// Clicks that follow a previous one too closely are dropped, so a double tap
					// opens one dialog, not two.
					if (EventLimiter.IsEventTooSoon(oListView) == false)
					{
						Logger.Trace("[RangerAppEventsFragment:UfInitializeForm:ItemClick] Position=" + e.Position);

						AppEvent oCurrentEvent = null;
						// The position is checked against the current list, so a position outside
						// it opens no dialog.
						if(e.Position >= 0 && e.Position < AppEventList.Count)
						{
							oCurrentEvent = AppEventList[e.Position];
						}
						if(oCurrentEvent != null)
						{
							// The summary is the subject, a newline and the formatted id and time.
							// It appears both in the confirmation text and in the result
							// notification.
							String sSummary = oCurrentEvent.Subject + "\n" + oCurrentEvent.GetFormattedIdAndDateTime();
							new AlertDialog.Builder(Activity)
								.SetTitle("Upload")
								.SetMessage("Upload this Event Log entry?\n\n" + sSummary)
								.SetPositiveButton
								(
									"Yes", 
									async (senderAlert, args) => 
									{
										Logger.Trace("[RangerAppEventsFragment:UfInitializeForm:ItemClick] Yes Pressed");

										AppEventModel oModel = new AppEventModel();
										// Sends the subject as one argument and the description
										// plus the id-and-time line as the other, then awaits the
										// result inside the Yes handler.
										ExecuteResult oResult = await oModel.RemoteLog(oCurrentEvent.Subject, oCurrentEvent.Description + "\n" + oCurrentEvent.GetFormattedIdAndDateTime());

										// Resolved at click time. If this yields null, the upload
										// has still happened but no notification is shown.
										IAlertManager<RangerAlertType> oAlerts = TinyIoC.TinyIoCContainer.Current.Resolve<IAlertManager<RangerAlertType>>();
										if (oAlerts != null)
										{
											// A timed notification titled "Upload Successful" or
											// "Upload Failed", depending on oResult.Success.
											oAlerts.Notify("Upload " + (oResult.Success ? "Successful" : "Failed"), "Event Log entry:\n" + sSummary, RangerAlertType.Timed, AlertPriority.Normal);
										}
									} 
								)
								.SetNegativeButton
								(
									"No", 
									(sender2, e2) => 
									{
										Logger.Trace("[RangerAppEventsFragment:UfInitializeForm:ItemClick] No Pressed");
									} 
								)
							.Show();
						}
					}
				};
			}
			catch(Exception oEx)
			{
				Logger.Trace("[RangerAppEventsFragment:UfInitializeForm] EXCEPTION E=" + oEx);
			}

		}
		public override async Task UfPopulateForm()
		{
			Logger.Trace("[RangerAppEventsFragment:UfPopulateForm]");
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

			Logger.Trace("[RangerAppEventsFragment:HandleActionBarMenu]");
			if(oItem.ItemId == Resource.Id.ranger_menu_item_refresh)
			{
				Activity.RunOnUiThread(async () => { await Refresh(); });
				bResult = true;
			}

			return bResult;
		}

		#endregion
		
		#region Refresh Support

		/// <summary>
		/// Always returns true. The 500 ms delay keeps the indicator visible for at least half a
		/// second before the list comes back.
		/// </summary>
		protected async Task<bool> Refresh()
		{
			Logger.Trace("[RangerAppEventsFragment:Refresh]");

			ViewCoordinator.ShowGroup(CoordinatedViewType.Activity);
			await Task.Delay(500);

			AppEventModel oAppEventModel = new AppEventModel();
			// Verbose is passed as the priority; which entries that covers is decided inside
			// GetAppEvents.
			AppEventList = await oAppEventModel.GetAppEvents(AppEventPriorityType.Verbose);

			ListView oListView = View.FindViewById<ListView>(Resource.Id.appevents_list_fragment_list);
			if(oListView != null)
			{
				oListView.SetAdapter(new AppEventListAdapter { AdapterData = AppEventList, AdapterContext = Activity });
			}
			ViewCoordinator.ShowGroup(CoordinatedViewType.Content);


			return true;
		}

		#endregion


		#region AppEventListAdapter

		/// <summary>
		/// Fills each row with the event's subject, its description and its formatted id and time.
		/// </summary>
		protected class AppEventListAdapter : BaseListCollectionAdapter<AppEvent>
		{
			public override int GetItemViewType(int position)
			{
				return Resource.Layout.ranger_appevents_list_fragment_listitem;
			}
			public override View PopulateView(int iPosition, View oView, ViewGroup parent)
			{
				Logger.Trace("[RangerAppEventsFragment:AppEventListAdapter:PopulateView] iPosition=" + iPosition);

				// A row whose item is not an AppEvent, such as a null entry, is returned
				// unchanged.
				if (this[iPosition] is AppEvent oItem)
				{
					Logger.Trace("[RangerAppEventsFragment:AppEventListAdapter:PopulateView] oItem=" + oItem);

					TextView oLine1Text = oView.FindViewById<TextView>(Resource.Id.patrols_list_fragment_listitem_text_line1);
					if (oLine1Text != null)
					{
						oLine1Text.Text = StringUtilities.ForceString(oItem.Subject);
					}
					TextView oLine2Text = oView.FindViewById<TextView>(Resource.Id.patrols_list_fragment_listitem_text_line2);
					if (oLine2Text != null)
					{
						oLine2Text.Text = 	StringUtilities.ForceString(oItem.Description);
					}
					TextView oLine3Text = oView.FindViewById<TextView>(Resource.Id.patrols_list_fragment_listitem_text_line3);
					if (oLine3Text != null)
					{
						oLine3Text.Text = oItem.GetFormattedIdAndDateTime();
					}
				}
				Logger.Trace("[RangerAppEventsFragment:AppEventListAdapter:PopulateView] Done");


				return oView;
			}
		}
		#endregion
	}
}
