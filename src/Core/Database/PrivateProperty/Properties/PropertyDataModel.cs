using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Database;
using SQLite;
using QuameFen.Shared.Core.Database.Common;

namespace QuameFen.Shared.Core.Database.PrivateProperty.Properties
{
	
	/// <summary>
	/// Local store for properties, lots and spaces, keyed by back-office IDs alongside
	/// auto-increment internal keys.
	/// </summary>
	public class PropertyDataModel : RangerDataModel
	{
		
		public PropertyDataModel ()
		{
			Logger.Trace ("[PropertyDataModel:PropertyDataModel]");
		}
		
		/// <summary>
		/// Creates the tables.
		/// </summary>
		/// <param name="oConn">O conn.</param>
		protected override async Task<CreateTablesResult> CreateTables (SQLiteAsyncConnection oConn)
		{
			Logger.Trace ("[PropertyDataModel:CreateTables]");
			// All three tables are created in one call, so a failure leaves the result for the
			// whole set, not one table per call.
			return await oConn.CreateTablesAsync<Property,Lot,Space> ();
		}

		/// <summary>
		/// Drops the tables.
		/// </summary>
		/// <returns>The tables.</returns>
		/// <param name="oConn">O conn.</param>
		protected override async Task<int> DropTables (SQLiteAsyncConnection oConn)
		{
			Logger.Trace ("[PropertyDataModel:DropTables]");
			// Each table is dropped independently; a failure here throws before the later drops
			// run.
			int iResult1 = await oConn.DropTableAsync<Property> ();
			int iResult2 = await oConn.DropTableAsync<Lot> ();
			int iResult3 = await oConn.DropTableAsync<Space> ();
			Logger.Trace ("[PropertyDataModel:DropTables] iResult1=" + iResult1);
			Logger.Trace ("[PropertyDataModel:DropTables] iResult2=" + iResult2);
			Logger.Trace ("[PropertyDataModel:DropTables] iResult3=" + iResult3);

			Logger.Trace ("[PropertyDataModel:DropTables] FINAL iResult1=" + iResult1);
			// Only the Property drop count is returned; the Lot and Space results are logged but
			// never reach the caller.
			return iResult1;
		}

		/// <summary>
		/// Populate the specified oProperties, oPropertyConverter, oLots and oLotConverter.
		/// Values will be null if queries to the web service did not succeed.
		/// Empty lists are also returned properly as non-null Properties and Lots.
		/// </summary>
		/// <param name="oProperties">O properties.</param>
		/// <param name="oPropertyConverter">O property converter.</param>
		/// <param name="oLots">O lots.</param>
		/// <param name="oLotConverter">O lot converter.</param>
		public async Task<bool> Populate<T1,T2> (
			List<T1> oProperties,
			Func<T1, Property> oPropertyConverter,
			List<T2> oLots,
			Func<T2, Lot> oLotConverter
		)
		{
			// A null list adds nothing to either count, so skipping both lists still reports
			// success (0 == 0).
			int iInserted = 0;
			int iExpected = 0;
			
			Logger.Trace ("[PropertyDataModel:Populate]");
			if (oProperties != null) {
				iExpected += oProperties.Count;
				// An insert failure is logged and swallowed; success is then judged only by
				// comparing the counts.
				try {
					int iTemp = await BulkInsert<T1> (oProperties, oPropertyConverter);
					iInserted += iTemp;
				} catch (Exception e) {
					Logger.Trace ("[PropertyDataModel:Populate] EXCEPTION E1=" + e.ToString ());
				}
			}
			
			if (oLots != null) {
				iExpected += oLots.Count;
				try {
					// Lots are inserted even when the property insert failed, so the tables can
					// end up partly filled.
					int iTemp = await BulkInsert (oLots, oLotConverter);
					iInserted += iTemp;
				} 
				catch (Exception e) {
					Logger.Trace ("[PropertyDataModel:Populate] EXCEPTION E2=" + e.ToString ());
				}

			}
			// Success means every supplied row was inserted, e.g. 3 properties + 5 lots needs
			// iInserted == 8.
			bool bSuccess = (iInserted == iExpected);
			Logger.Trace ("[PropertyDataModel:Populate] iInserted=" + iInserted);
			Logger.Trace ("[PropertyDataModel:Populate] iExpected=" + iExpected);
			Logger.Trace ("[PropertyDataModel:Populate] bSuccess=" + bSuccess);
			return bSuccess;
		}
		
		/// <summary>
		/// Update the summary count information for a Lot.  This information is typically
		/// received from the Lot Query web service call.
		/// </summary>
		/// <returns>The summary count for lot.</returns>
		/// <param name="oCounts">O counts.</param>
		public async Task<bool> UpdateSummaryCountForLot (List<ISummaryCount> oCounts)
		{
			int iUpdated = 0;
			int iExpected = 0;
			
			// A null list counts as zero expected rows and returns true.
			if (oCounts != null) {	
				iExpected = oCounts.Count;
				foreach (ISummaryCount oCount in oCounts) {
					// Items are updated one at a time in order; a failed item does not stop the
					// rest.
					if (await UpdateSummaryCountForLot (oCount)) {
						iUpdated += 1;
					}	
				}
			}
			Logger.Trace ("[ViolationDataModel:UpdateSummaryCountForLot] iExpected=" + iExpected);
			Logger.Trace ("[ViolationDataModel:UpdateSummaryCountForLot] iUpdated=" + iUpdated);
			
			return (iUpdated == iExpected);
		}

		/// <summary>
		/// Update the summary count information for a Lot.  This information is typically
		/// received from the Lot Query web service call.
		/// </summary>
		/// <returns>The summary count for lot.</returns>
		/// <param name="oCount">O count.</param>
		public async Task<bool> UpdateSummaryCountForLot (ISummaryCount oCount)
		{
			bool bSuccess = false;
			
			if (oCount != null) {
				// Only the three summary fields are overwritten; the rest of the lot record keeps
				// its stored values.
				Action<Lot> oFunction = oLotRecord => {
					oLotRecord.SummaryCountWaiting = oCount.SummaryCountWaiting;
					oLotRecord.SummaryCountViolation = oCount.SummaryCountViolation;
					oLotRecord.SummaryCountTimestamp = oCount.SummaryCountTimestamp;
				};
				// Matching is by CompanyLotID, not LotID, so counts keyed by another ID will not
				// find a lot.
				bSuccess = await Update<Lot> (
					m => (m.CompanyLotID == oCount.CompanyLotId),
					oFunction);
			}
			Logger.Trace ("[ViolationDataModel:UpdateSummaryCountForLot] bSuccess=" + bSuccess.ToString ());
			
			return bSuccess;
		}

		/// <summary>
		/// Queries the Properties.
		/// </summary>
		/// <returns>The properties.</returns>
		/// <param name="PropertyID">Property I.</param>
		public async Task<List<Property>> QueryProperties (int? PropertyID = null)
		{
			List<Property> oResult = null;
			Logger.Trace ("[PropertyDataModel:QueryProperties]");
		
			List<Property> oQueryResult = null;
			// The filter casts PropertyID to int while the column is long, so IDs beyond int range
			// cannot be matched.
			if (PropertyID != null) {
				oQueryResult = await Query<Property,string> (
					f => (f.PropertyID == (int)PropertyID),
					s => s.Name);
			} else {
				oQueryResult = await Query<Property,string> (
					null,
					s => s.Name);
			}
			
			/* convert the result to an empty list if there were no results */
			if (oQueryResult != null) {
				Logger.Trace ("[PropertyDataModel:QueryProperties] oQueryResult.Count=" + oQueryResult.Count);
				oResult = oQueryResult;
			} else {
				oResult = new List<Property> ();
			}

			Logger.Trace ("[PropertyDataModel:QueryProperties] Complete");
			return oResult;
		}

		/// <summary>
		/// Queries the Lots.
		/// </summary>
		/// <returns>The lots.</returns>
		/// <param name="LotID">Lot I.</param>
		public async Task<List<Lot>> QueryLots (int? LotID = null)
		{
			List<Lot> oResult = null;
			Logger.Trace ("[PropertyDataModel:QueryLots]");
			
			List<Lot> oQueryResult = null;
			if (LotID != null) {
				oQueryResult = await Query<Lot,string> (
					f => (f.LotID == (int)LotID),
					s => s.Name);
			} else {
				oQueryResult = await Query<Lot,string> (
					null,
					s => s.Name);
			}
			
			/* convert the result to an empty list if there were no results */
			if (oQueryResult != null) {
				Logger.Trace ("[PropertyDataModel:QueryLots] oQueryResult.Count=" + oQueryResult.Count);
				oResult = oQueryResult;
			} else {
				oResult = new List<Lot> ();
			}
			
			Logger.Trace ("[PropertyDataModel:QueryLots] Complete");
			return oResult;
		}

		/// <summary>
		/// Queries the Lot by CompanyLotID validating the value before proceeding.
		/// </summary>
		/// <returns>The lot.</returns>
		/// <param name="lCompanyLotID">L company lot I.</param>
		public async Task<Lot> QueryLot (long lCompanyLotID)
		{
			Lot oResult = null;
			Logger.Trace ("[PropertyDataModel:QueryLot] lCompanyLotID=" + lCompanyLotID);
			
			// Only the first match is returned; null means no lot has that CompanyLotID.
			Lot oQueryResult = await QueryFirst<Lot> (
				f => f.CompanyLotID == lCompanyLotID);
			
			if (oQueryResult != null) {
				Logger.Trace ("[PropertyDataModel:QueryLot] Found");
				oResult = oQueryResult; 
			}			
			
			Logger.Trace ("[PropertyDataModel:QueryLot] Complete");
			return oResult;
		}
		
		/// <summary>
		/// Queries the lot by LotID.  This method should be used infrequently.
		/// In most cases, QueryLot() should be used to search by CompanyLotID.
		/// </summary>
		/// <returns>The lot by LotID.</returns>
		/// <param name="lLotID">L lot I.</param>
		public async Task<Lot> QueryLotByLotID (long lLotID)
		{
			Lot oResult = null;
			Logger.Trace ("[PropertyDataModel:QueryLotByLotID] WARNING - This method is rarely used.  Try QueryLot() instead.");
			
			Lot oQueryResult = await QueryFirst<Lot> (
				f => f.LotID == lLotID);
			
			if (oQueryResult != null) {
				Logger.Trace ("[PropertyDataModel:QueryLotByLotID] Found");
				oResult = oQueryResult; 
			}			
			
			Logger.Trace ("[PropertyDataModel:QueryLotByLotID] Complete");
			return oResult;
		}

		/// <summary>
		/// Queries the Spaces.
		/// </summary>
		/// <returns>The spaces.</returns>
		/// <param name="SpaceID">Space I.</param>
		public async Task<List<Space>> QuerySpaces (int? SpaceID = null)
		{
			List<Space> oResult = null;
			Logger.Trace ("[PropertyDataModel:QuerySpaces]");
			
			List<Space> oQueryResult = null;
			if (SpaceID != null) {
				oQueryResult = await Query<Space, string> (
					f => (f.SpaceID == (int)SpaceID),
					s => s.Name);
			} else {
				oQueryResult = await Query<Space, string> (
					null,
					s => s.Name);
			}
			
			/* convert the result to an empty list if there were no results */
			if (oQueryResult != null) {
				Logger.Trace ("[PropertyDataModel:QuerySpaces] oQueryResult.Count=" + oQueryResult.Count);
				oResult = oQueryResult;
			} else {
				oResult = new List<Space> ();
			}
			
			Logger.Trace ("[PropertyDataModel:QuerySpaces] Complete");
			return oResult;
		}
	}
}
