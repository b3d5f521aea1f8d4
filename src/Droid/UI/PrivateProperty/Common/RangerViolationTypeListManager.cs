/*
 * Fills a spinner with violation types loaded once from ViolationModel, optionally preceded by a
 * placeholder row whose id is INVALID_ID, and preselects the entry that matches a given type. The
 * data is loaded on the calling thread, and the adapter is attached on the UI thread through
 * Activity.RunOnUiThread.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.Content;
using Android.Views;
using Android.Widget;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.UI.Lists;

using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;

using Android.Support.V4.App;
using QuameFen.Shared.Droid.Integration.Binaries;

using Shared.Droid;

#endregion


namespace QuameFen.Shared.Droid.UI.PrivateProperty.Common
{
	public class RangerViolationTypeListManager : BaseSpinnerManager<ViolationType>
	{
		/// <summary>
		/// Text of the placeholder row; the surrounding spaces are part of the displayed text.
		/// </summary>
		protected const String MASTER_BLANK_SELECTION = " <Violation Type> ";

		/// <summary>
		/// The ID of the placeholder row.
		/// </summary>
		public const int INVALID_ID = 0;


		#region Properties -Internal

		/// <summary>
		/// Set once in the constructor; decides whether Populate inserts the placeholder at index
		/// 0.
		/// </summary>
		protected bool m_bIncludeBlank;

		#endregion


		#region Constructors
		
		public RangerViolationTypeListManager(FragmentActivity oActivity, Spinner oMainSpinner, bool bIncludeBlank) : base(oActivity, oMainSpinner)
		{
			Logger.Trace("[RangerViolationTypeListManager:RangerViolationTypeListManager]");

			m_bIncludeBlank = bIncludeBlank;
		}

		#endregion


		#region Base Overrides

		/// <summary>
		/// Returns true only on the call that loads Data. Once Data is set, later calls return
		/// false and leave the spinner and its selection untouched.
		/// </summary>
		public async override Task<bool> Populate(ViolationType oMatch)
		{
			bool bPopulated = false;

			Logger.Trace("[RangerViolationTypeListManager:Populate]");
			if(Data == null)
			{
				ViolationModel oViolationModel = new ViolationModel();
				Data = await oViolationModel.GetViolationTypes();
				
				if (Data == null)
				{
					// A null result becomes an empty list, so the placeholder insert and FindIndex
					// still work.
					Data = new List<ViolationType>();
				}
				if(m_bIncludeBlank)
				{
					Data.Insert(0, new ViolationType { Description = MASTER_BLANK_SELECTION, ViolationTypeID = INVALID_ID });
				}

				Logger.Trace("[RangerViolationTypeListManager:Populate] m_oMasterDataList.Count=" + Data.Count);
				int iSelected = 0;
				if(oMatch != null)
				{
					// Matches by ViolationTypeID only. Example: a placeholder followed by types
					// with ids 3 and 7, with oMatch id 7, gives index 2.
					int iMatch = Data.FindIndex(v => v.ViolationTypeID == oMatch.ViolationTypeID);
					Logger.Trace("[RangerViolationTypeListManager:Populate] iMatch=" + iMatch);
					if(iMatch >= 0)
					{
						iSelected = iMatch;
					}
				}
				Activity.RunOnUiThread(() => 
				{
					Logger.Trace("[RangerViolationTypeListManager:Populate] Upadate the UI");

					ViolationTypeAdapter oAdapter = new ViolationTypeAdapter {  AdapterData = Data, AdapterContext = Activity };
					Spinner.Adapter = oAdapter;
					// A newly set adapter already shows index 0, so only later indexes need
					// SetSelection. When no match is found, index 0 stays selected.
					if (iSelected > 0)
					{
						Spinner.SetSelection(iSelected);
					}
				});

				bPopulated = true;
			}

			Logger.Trace("[RangerViolationTypeListManager:Populate] Done");

			return bPopulated;
		}

		#endregion


		#region ViolationTypeAdapter

		protected class ViolationTypeAdapter : BaseListCollectionAdapter<ViolationType>
		{
			public override int GetItemViewType(int position)
			{
				return Resource.Layout.ranger_shared_spinner_item;
			}
			public override View PopulateView(int iPosition, View oView, ViewGroup parent)
			{
				Logger.Trace("[RangerViolationTypeListManager:ViolationTypeAdapter:PopulateView] m_oItems[iPosition]=" + StringUtilities.ForceString(this[iPosition]));

				TextView oText = oView.FindViewById<TextView>(Resource.Id.shared_spinner_item_text);
				if (oText != null)
				{
					// A null entry shows an empty string.
					oText.Text = this[iPosition] != null ? StringUtilities.ForceString(this[iPosition].Description) : "";
				}
				return (oView);
			}
		}

		#endregion
	}
}
