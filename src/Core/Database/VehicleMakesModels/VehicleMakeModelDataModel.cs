using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BririDex.Shared.Core.Diagnostics;
using SQLite;
using QuameFen.Shared.Core.Database.Common;
using QuameFen.Shared.Core.WebServices.LotManager.ListVehicleMakesAndModels;

namespace QuameFen.Shared.Core.Database.VehicleMakesModels
{
	public class VehicleMakeModelDataModel : RangerDataModel
	{
		public VehicleMakeModelDataModel ()
		{
		}

		/// <summary>
		/// Create the table for the data model
		/// </summary>
		protected async override Task<CreateTablesResult> CreateTables (SQLiteAsyncConnection oConn)
		{
			Logger.Trace ("[VehicleMakeModelDataModel:CreateTables]");
			return await oConn.CreateTablesAsync (CreateFlags.None, typeof(VehicleMakeModel));
		}

		/// <summary>
		/// Remove the table for the data model
		/// </summary>
		protected async override Task<int> DropTables (SQLiteAsyncConnection oConn)
		{
			Logger.Trace ("[VehicleMakeModelDataModel:DropTables]");
			return await oConn.DropTableAsync<VehicleMakeModel> ();
		}

		/// <summary>
		/// Populate the specified oMakesModels.
		/// </summary>
		/// <param name="oMakesModels">O makes models.</param>
		public async Task<bool> Populate (List<MakeAndModelDataObject> oMakesModels)
		{
			int iInserted = 0;
			int iExpected = 0;
			
			Logger.Trace ("[VehicleMakeModelDataModel:Populate]");
			if (oMakesModels != null) {
				iExpected = oMakesModels.Count;
				try {
					// Trimming makes stored values consistent for the DISTINCT and equality
					// queries; a null Make or Model throws and fails the whole batch.
					Func<MakeAndModelDataObject,VehicleMakeModel> fnToVehicleMakeModel = oMakeAndModelDataObject => {
						var oRecord = new VehicleMakeModel () {
							Make = oMakeAndModelDataObject.Make.Trim (),
							Model = oMakeAndModelDataObject.Model.Trim ()
						};
						return oRecord;
					};
					// A thrown exception leaves iInserted at 0, so a non-empty list reports
					// failure.
					iInserted = await BulkInsert (oMakesModels, fnToVehicleMakeModel);
				} catch (Exception e) {
					Logger.Trace ("[VehicleMakeModelDataModel:Populate] EXCEPTION E=" + e.ToString ());
				}
			}
			bool bSuccess = (iInserted == iExpected);
			Logger.Trace ("[VehicleMakeModelDataModel:Populate] bSuccess=" + bSuccess);
			return bSuccess;
		}

		/// <summary>
		/// Queries the Makes.
		/// </summary>
		/// <returns>The makes.</returns>
		public async Task<List<VehicleMakeModel>> QueryMakes ()
		{
			List<VehicleMakeModel> oResult = null;
			Logger.Trace ("[VehicleMakeModelDataModel:QueryMakes]");
			
			/* test the success of our initialization */
			var oConn = GetConnection ();
			// This runs raw SQL, so the table is initialized here rather than through the shared
			// Query helper.
			if (await Initialize (oConn)) { 
				/* run the query counting the total number of records */
				Logger.Trace ("[VehicleMakeModelDataModel:QueryMakes] Initialized");
				// Only Make is selected, so the returned records have Model null and the ID at 0.
				var oQueryResult = await oConn.QueryAsync<VehicleMakeModel> ("SELECT DISTINCT Make FROM VehicleMakeModel ORDER BY Make");
				
				/* convert the result to an empty list if there were no results */
				if (oQueryResult != null) {
					Logger.Trace ("[VehicleMakeModelDataModel:QueryMakes] oQueryResult.Count=" + oQueryResult.Count);
					oResult = oQueryResult; 
				} 
			}
			// An initialization failure gives an empty list instead of null.
			if (oResult == null) {
				/* provide an empty list instead of null */
				oResult = new List<VehicleMakeModel> ();
			}
			Logger.Trace ("[VehicleMakeModelDataModel:QueryMakes] Complete");
			return oResult;
		}
		
		/// <summary>
		/// Queries the Models.
		/// </summary>
		/// <returns>The models.</returns>
		/// <param name="sMake">Make.</param>
		public async Task<List<VehicleMakeModel>> QueryModels (string sMake)
		{
			List<VehicleMakeModel> result = null;
			Logger.Trace ("[VehicleMakeModelDataModel:QueryModels]");
			
			var oQueryResult = await Query<VehicleMakeModel, string> (
				f => (f.Make.Equals (sMake)),
				s => s.Model);
			
			if (oQueryResult != null && oQueryResult.Count > 0) {
				Logger.Trace ("[VehicleMakeModelDataModel:QueryModels] oQueryResult.Count=" + oQueryResult.Count);
				result = oQueryResult;
			} else {
				result = new List<VehicleMakeModel> ();
			}

			Logger.Trace ("[VehicleMakeModelDataModel:QueryModels] Complete");
			return result;
		}
	}
}
