/*
 * Activity for the violation category step. It inflates its layout, titles the action bar with the
 * current violation's vehicle description, and forwards activity results to the AndroidCamera
 * resolved from TinyIoC.
 */
#region Using Directives

using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;

using QuameFen.Shared.Core.Common;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using QuameFen.Shared.Droid.Integration.Gps;
using QuameFen.Shared.Droid.Integration.Camera;

using Shared.Droid;

#endregion


namespace QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail
{
	[Activity(Label = "@string/ranger_pp_violationdetail_category_activity_title", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class RangerCategoryActivity : BaseFragmentActivity
	{
		#region Screen Methods

		public override void UfInitializeScreen(Bundle oBundle)
		{
			Logger.Trace("[RangerCategoryActivity(ViolationDetail):UfInitializeScreen]");

			SetContentView(Resource.Layout.ranger_pp_violationdetail_category_activity);
		}
		public override async Task UfPopulateScreen()
		{
			Logger.Trace("[RangerCategoryActivity(ViolationDetail):UfPopulateScreen]");

			ViolationModel oViolationModel = new ViolationModel();

			// GetViolation is called without arguments; the violation it returns supplies the
			// vehicle text for the title.
			QuameFen.Shared.Core.Database.PrivateProperty.Violations.Violation oViolation = await oViolationModel.GetViolation();

			// The title becomes "<category title> - <vehicle description>", with "No Vehicle
			// Description" as the fallback text. If no violation is returned, the activity label
			// stays as the title.
			if (oViolation != null)
			{
				ActionBar.Title = Resources.GetString(Resource.String.ranger_pp_violationdetail_category_activity_title) + " - " + oViolation.GetFormattedVehicleDescription("No Vehicle Description");
			}
		}
		public override void UfPauseScreen()
		{
			Logger.Trace("[RangerCategoryActivity(ViolationDetail):UfPauseScreen]");
		}
		public override void UfCleanupScreen()
		{
			Logger.Trace("[RangerCategoryActivity(ViolationDetail):UfCleanupScreen]");
		}
		public override void OnBackPressed()
		{
			// Back closes this activity through Finish, without calling the base back handling.
			Finish();
		}

		#endregion


		/// <summary>
		/// Camera intents return here, so the result is passed to the AndroidCamera registered in
		/// the container at the app's start, the one that launched the camera.
		/// </summary>
		protected override void OnActivityResult(int iRequestCode, Result oResultCode, Intent data)
		{
			bool bHandled = false;
			Logger.Trace("[RangerCategoryActivity(ViolationDetail):OnActivityResult] iRequestCode=" + iRequestCode);
			Logger.Trace("[RangerCategoryActivity(ViolationDetail):OnActivityResult] oResultCode=" + oResultCode + "  (OK=" + Result.Ok + ", Canceled=" + Result.Canceled + ")");
			// The base handler runs first, then the camera; the camera's answer is only traced.
			base.OnActivityResult(iRequestCode, oResultCode, data);
			AndroidCamera oCamera = TinyIoC.TinyIoCContainer.Current.Resolve<AndroidCamera>();

			// If no camera is resolved, bHandled stays false.
			if (oCamera != null)
			{
				bHandled = oCamera.OnActivityResult(iRequestCode, oResultCode, data);
			}
			Logger.Trace("[RangerCategoryActivity(ViolationDetail):OnActivityResult] bHandled=" + bHandled.ToString());
		}

	}
}
