/*
 * Fetches the current session's properties, lots and per-lot counts from web services, writes them
 * into the local PropertyDataModel store, and reads them back from it. The two sync methods read
 * SessionID from ConfigurationDataModel and send it through ServiceInvoker. Each does its local
 * write inside the lambda handed to the invoker, which receives the response payload and the
 * execute result. The getters, DumpAll and SessionClosed then work only against that same store.
 * Data models are resolved from the TinyIoC container on every call, and a step that needs one is
 * skipped when resolution yields null.
 */
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListLotsAndPropertiesBySession;
using QuameFen.Shared.Core.Database.PrivateProperty.Properties;
using QuameFen.Shared.Core.Database.PrivateProperty.Common;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Database.PrivateProperty;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System;

using TinyIoC;
using QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListLotCountsBySession;
using QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.Common;
using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.Core.Geolocation;

namespace QuameFen.Shared.Core.Models.PrivateProperty.Properties
{
	/// <summary>
	/// Holds no fields of its own, so each call depends only on configuration values and on
	/// whatever the resolved PropertyDataModel currently stores.
	/// </summary>
	public class PropertyModel : RangerModel
	{
		#region public functions
		//---------------------------------------------------------------------
		public PropertyModel() {}

		/// <summary>
		/// oResult starts as a fresh ExecuteResult and is replaced by the one the invoker returns;
		/// inside the lambda its Success is set from Populate. Exceptions are logged and swallowed,
		/// so callers must read the returned result. A throw before the invoker returns leaves the
		/// result created at the start.
		/// </summary>
		public async Task<ExecuteResult<ListLotsAndPropertiesBySessionResponsePayload>> ListLotsAndPropertiesBySession()
		{
			ExecuteResult<ListLotsAndPropertiesBySessionResponsePayload> oResult = new ExecuteResult<ListLotsAndPropertiesBySessionResponsePayload>();
			try
			{
				Logger.Trace ("[PropertyModel:ListLotsAndPropertiesBySession]");
				ConfigurationDataModel oConfigDB = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
				// Both IDs come from ConfigurationDataModel, so something must have stored
				// SessionID there before this call for the request to name a real session.
				long lSessionID = await oConfigDB.Get<long>("SessionID");
				long lCompanyID = await oConfigDB.Get<long>("CompanyID");
				Logger.Trace("[PropertyModel:ListLotsAndPropertiesBySession] lSessionID=" + lSessionID);
				Logger.Trace("[PropertyModel:ListLotsAndPropertiesBySession] lCompanyID=" + lCompanyID);
				
				ListLotsAndPropertiesBySessionRequestPayload oPayload = new ListLotsAndPropertiesBySessionRequestPayload ();
				// Only the session ID goes into the request; CompanyID is read above but used here
				// just for tracing.
				oPayload.SessionID = lSessionID;

				ServiceInvoker oServiceInvoker = new ServiceInvoker ();

				oResult = await oServiceInvoker.InvokeWebServiceMethod<
					ListLotsAndPropertiesBySessionRequest, 
					ListLotsAndPropertiesBySessionRequestPayload, 
					ListLotsAndPropertiesBySessionResponse, 
					ListLotsAndPropertiesBySessionResponsePayload, 
					ListLotsAndPropertiesBySessionService, 
					ListLotsAndPropertiesBySessionResponsePayload>(oPayload, oResult, async (
						ListLotsAndPropertiesBySessionResponsePayload oResponsePayload,
						ExecuteResult<ListLotsAndPropertiesBySessionResponsePayload> oExecuteResult) => 
					{
						Logger.Trace ("[PropertyModel:ListLotsAndPropertiesBySession] Successful");
						Logger.Trace ("[PropertyModel:ListLotsAndPropertiesBySession] oResponsePayload="+oResponsePayload);
						PropertyDataModel oPropertyDM = TinyIoCContainer.Current.Resolve<PropertyDataModel>();
						// If the data model does not resolve, Success is left as the invoker set
						// it, since nothing in this lambda touches it.
						if (oPropertyDM != null) 
						{
							//Want to use BulkInsert for efficiency!
							bool bSuccess = await oPropertyDM.Populate<PropertyDataObject, LotDataObject> (oResponsePayload.Properties, PropertyConverterForBulkInsert,
							  oResponsePayload.Lots, LotConverterForBulkInsert);
							// Success tracks the local write: a failed Populate marks the whole
							// call failed even though the server answered, and callers see that in
							// the returned result.
							oExecuteResult.Success = bSuccess;
						}
					});
				Logger.Trace("[PatrolModel:ListLotsAndPropertiesBySession] Invoke complete");
			} catch(Exception e) {
				// No exception escapes to the caller; this trace is the only record of it.
				Logger.Trace ("[PropertyModel:ListLotsAndPropertiesBySession] EXEPTION E="+e);
			}
			Logger.Trace("[PropertyModel:ListLotsAndPropertiesBySession] oResult="+oResult);
			return oResult;
		} /* ListLotsAndPropertiesBySession() */

		/// <summary>
		/// Same request shape as the lots call, keyed only by SessionID, but the lambda turns each
		/// returned lot count into a SimpleSummaryCount and hands the batch to
		/// UpdateSummaryCountForLot. Exceptions are logged and swallowed as above.
		/// </summary>
		public async Task<ExecuteResult<ListLotCountsBySessionResponsePayload>> ListLotCountsBySession()
		{
			ExecuteResult<ListLotCountsBySessionResponsePayload> oResult = new ExecuteResult<ListLotCountsBySessionResponsePayload>();
			try
			{
				Logger.Trace ("[PropertyModel:ListLotCountsBySession]");
				ConfigurationDataModel oConfigDB = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
				long lSessionID = await oConfigDB.Get<long>("SessionID");
				Logger.Trace("[PropertyModel:ListLotCountsBySession] lSessionID=" + lSessionID);

				ListLotCountsBySessionRequestPayload oPayload = new ListLotCountsBySessionRequestPayload ();
				oPayload.SessionID = lSessionID;

				ServiceInvoker oServiceInvoker = new ServiceInvoker ();
				oResult = await oServiceInvoker.InvokeWebServiceMethod<
					ListLotCountsBySessionRequest, 
					ListLotCountsBySessionRequestPayload, 
					ListLotCountsBySessionResponse, 
					ListLotCountsBySessionResponsePayload, 
					ListLotCountsBySessionService, 
					ListLotCountsBySessionResponsePayload>(oPayload, oResult, async (
						ListLotCountsBySessionResponsePayload oResponsePayload,
						ExecuteResult<ListLotCountsBySessionResponsePayload> oExecuteResult) => 
					{
				 	  	Logger.Trace ("[PropertyModel:ListLotCountsBySession] !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!!");	
						Logger.Trace ("[PropertyModel:ListLotCountsBySession] !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!!");	
						Logger.Trace ("[PropertyModel:ListLotCountsBySession] !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!!");	
						Logger.Trace ("[PropertyModel:ListLotCountsBySession] Successful");
						Logger.Trace ("[PropertyModel:ListLotCountsBySession] oResponsePayload="+oResponsePayload);

						List<ISummaryCount> oSummaries = new List<ISummaryCount>();
						// Taken once before the loop, so every summary in a batch carries the same
						// local timestamp; for example, three lots returned together all get one
						// identical DateTime.Now value.
						DateTime oSummaryCountTimestamp = DateTime.Now;
						// Reads the lot list through the execute result instead of the response
						// payload; an answer without a list counts as an empty one.
						foreach (LotWithWaitingCountDataObject oLotWithWaitingCount in oExecuteResult?.Result?.LotsWithWaitingCounts ?? new List<LotWithWaitingCountDataObject>())
						{
							// The field names cross over: opportunityViolations becomes
							// SummaryCountViolation and waitingViolations becomes
							// SummaryCountWaiting, both keyed by companyLotID.
							oSummaries.Add(new SimpleSummaryCount() { 
								CompanyLotId = oLotWithWaitingCount.companyLotID,
								SummaryCountViolation = oLotWithWaitingCount.opportunityViolations,
								SummaryCountWaiting = oLotWithWaitingCount.waitingViolations,
								SummaryCountTimestamp = oSummaryCountTimestamp});
						}
						Logger.Trace ("[PropertyModel:ListLotCountsBySession] oSummaries.Count="+oSummaries.Count);

						// An empty or missing list skips the store write entirely, so counts saved
						// by an earlier call stay as they were.
						if (oSummaries.Count() > 0)
						{
							PropertyDataModel oPropertyDM = TinyIoCContainer.Current.Resolve<PropertyDataModel>();
							if (oPropertyDM != null) 
							{
								await oPropertyDM.UpdateSummaryCountForLot(oSummaries);
							}
						}
						// Set to true on every path through the lambda, whether or not the store
						// resolved or the update ran. In the lots call, by contrast, Success
						// follows the write.
						oExecuteResult.Success = true;
					});
				Logger.Trace("[PatrolModel:ListLotCountsBySession] oResult="+oResult.ToString());
				Logger.Trace("[PatrolModel:ListLotCountsBySession] Invoke complete");
			} catch(Exception e) {
				Logger.Trace ("[PropertyModel:ListLotCountsBySession] EXEPTION E="+e);
			}
			Logger.Trace("[PropertyModel:ListLotCountsBySession] oResult="+oResult);
			return oResult;
		} /* ListLotCountsBySession() */

		/// <summary>
		/// Returns null when PropertyDataModel does not resolve, otherwise whatever QueryProperties
		/// yields. The trace joins every item's ToString with no separator, so its length grows
		/// with the number of properties.
		/// </summary>
		public async Task<List<Property>> GetProperties()
		{
			Logger.Trace("[PropertyModel:GetProperties]");
			List<Property> oProperties = null;
			PropertyDataModel oPropertyDM = TinyIoCContainer.Current.Resolve<PropertyDataModel>();
			if (oPropertyDM != null) 
			{
				oProperties = await oPropertyDM.QueryProperties();
			}
			Logger.Trace("[PropertyModel:GetProperties] oProperties="+(oProperties != null ? string.Concat(oProperties.Select(o => o.ToString())) : "NULL!!!"));
			return oProperties;
		} /* GetProperties() */

		/// <summary>
		/// Mirrors GetProperties for lots: null when the store does not resolve, else the result of
		/// QueryLots, with the same all-items trace.
		/// </summary>
		public async Task<List<Lot>> GetLots()
		{
			Logger.Trace("[PropertyModel:GetLots]");
			List<Lot> oLots = null;
			PropertyDataModel oPropertyDM = TinyIoCContainer.Current.Resolve<PropertyDataModel>();
			if (oPropertyDM != null) 
			{
				oLots = await oPropertyDM.QueryLots();
			}
			Logger.Trace("[PropertyModel:GetLots] oLots="+(oLots != null ? string.Concat(oLots.Select(o => o.ToString())) : "NULL!!!"));
			return oLots;
		} /* GetLots() */

		/// <summary>
		/// Looks up the lot whose company lot ID is stored under the PPCompanyLotID configuration
		/// key, read through the inherited GetConfigurationValue, then delegates to the overload
		/// below.
		/// </summary>
		public async Task<Lot> GetLot()
		{
			Logger.Trace("[PropertyModel:GetLot]");
			long lCompanyLotID = await GetConfigurationValue<long> ("PPCompanyLotID");
			Lot oResult = await GetLot (lCompanyLotID);
			return oResult;
		} /* GetLot() */

		/// <summary>
		/// Returns null when the store does not resolve; otherwise the result of QueryLot for that
		/// company lot ID.
		/// </summary>
		public async Task<Lot> GetLot(long lCompanyLotID)
		{
			Lot oResult = null;
			Logger.Trace("[PropertyModel:GetLot] lCompanyLotID="+lCompanyLotID);
			PropertyDataModel oPropertyDM = TinyIoCContainer.Current.Resolve<PropertyDataModel>();
			if (oPropertyDM != null) 
			{
				oResult = await oPropertyDM.QueryLot (lCompanyLotID);
			}
			Logger.Trace("[PropertyModel:GetLot] oResult="+oResult.ForceString());
			return oResult;
		} /* GetLot() */
		#endregion public functions

		#region protected functions
		/// <summary>
		/// Converter handed to Populate for each property in the response. It copies only the
		/// listed fields, trims physicalState via ?. so a null state stays null, and runs
		/// coordinates through DegreesConverter. It dereferences its argument, so a null element
		/// throws.
		/// </summary>
		protected Property PropertyConverterForBulkInsert(PropertyDataObject oPropertyDataObject)
		{
			Logger.Trace ("[PropertyModel:PropertyConverterForBulkInsert]");
			Property oProperty = new Property () 
			{
				PropertyID = oPropertyDataObject.propertyID, 
				Name = oPropertyDataObject.propertyName,
				PhysicalAddressLine1 = oPropertyDataObject.physicalAddress1,
				PhysicalCity = oPropertyDataObject.physicalCity,
				PhysicalState = oPropertyDataObject.physicalState?.Trim(), //WARN: Server pads to fixed length so need to clean up here.
				PhysicalZip = oPropertyDataObject.physicalZip,			
				PhysicalLatitude = DegreesConverter.FromOTALatitude (oPropertyDataObject.physicalLatitude), //WARN: Server (SQL) converts Latitude and Longitude here.
				PhysicalLongitude = DegreesConverter.FromOTALongitude (oPropertyDataObject.physicalLongitude), //WARN: Server (SQL) converts Latitude and Longitude here.
				BusinessUnitID = oPropertyDataObject.businessUnitID, 
				BusinessUnitName = oPropertyDataObject.businessUnitName, 
				CorporationID = oPropertyDataObject.corporationID, 
				CorporationName = oPropertyDataObject.corporationName,
			};
			return oProperty;
		} /* PropertyConverterForBulkInsert() */

		/// <summary>
		/// Converter handed to Populate for each lot. Fields are copied one-to-one except three:
		/// acctID goes through ForceString into the string AccountID, physicalState is trimmed, and
		/// the coordinates are converted by DegreesConverter.
		/// </summary>
		protected Lot LotConverterForBulkInsert(LotDataObject oLotDataObject)
		{
			Logger.Trace ("[PropertyModel:LotConverterForBulkInsert]");
			Lot oLot = new Lot() 
			{
				LotID = oLotDataObject.id, 
				CompanyLotID = oLotDataObject.companyLotID, 
				CompanyID = oLotDataObject.companyID, 
				PropertyID = oLotDataObject.propertyID, 
				Priority = oLotDataObject.priority, 
				Name = oLotDataObject.name, 
				AccountID = oLotDataObject.acctID.ForceString(), 
				PatrolFlag = oLotDataObject.patrolFlag, 
				PatrolPriority = oLotDataObject.patrolPriority, 
				Zone = oLotDataObject.zone, 
				TemporaryHoldFlag = oLotDataObject.temporaryHoldFlag, 
				TemporaryHoldStartDate = oLotDataObject.temporaryHoldStartDate, 
				TemporaryHoldEndDate = oLotDataObject.temporaryHoldEndDate, 
				ParkingGarageFlag = oLotDataObject.parkingGarageFlag, 
				ParkingGarageHeightFeet = oLotDataObject.parkingGarageHeightFeet, 
				ParkingGarageHeightInches = oLotDataObject.parkingGarageHeightInches, 
				PermitsRequiredFlag = oLotDataObject.permitsRequiredFlag, 
				LotSecurityFlag = oLotDataObject.lotSecurityFlag, 
				CamerasFlag = oLotDataObject.camerasFlag, 
				GuardedFlag = oLotDataObject.guardedFlag, 
				GatedFlag = oLotDataObject.gatedFlag, 
				OtherSecurityFlag = oLotDataObject.otherSecurityFlag, 
				TruckEntryPreferredStreet = oLotDataObject.truckEntryPreferredStreet, 
				CustomerPickupPreferredLot = oLotDataObject.customerPickupPreferredLot, 
				PoliceJurisdiction = oLotDataObject.policeJurisdiction, 
				PoliceJurisdictionPhone = oLotDataObject.policeJurisdictionPhone, 
				NumberedSpacesFlag = oLotDataObject.numberedSpacesFlag, 
				NumberOfSpaces = oLotDataObject.numberOfSpaces, 
				NumberOfVehicles = oLotDataObject.numberOfVehicles, 
				Notes = oLotDataObject.notes, 
				MappingAvailableFlag = oLotDataObject.mappingAvailableFlag, 
				ScheduleDaysOfWeek = oLotDataObject.scheduleDaysOfWeek, 
				SchedulePeriod = oLotDataObject.schedulePeriod, 
				PhysicalAddress = oLotDataObject.physicalAddress, 
				PhysicalAddress1 = oLotDataObject.physicalAddress1, 
				PhysicalCity = oLotDataObject.physicalCity, 
				PhysicalState = oLotDataObject.physicalState?.Trim(), //WARN: Server pads to fixed length so need to clean up here.
				PhysicalZip = oLotDataObject.physicalZip, 
				PhysicalPhone = oLotDataObject.physicalPhone, 
				PhysicalLatitude = DegreesConverter.FromOTALatitude (oLotDataObject.physicalLatitude), //WARN: Server (SQL) converts Latitude and Longitude here.
				PhysicalLongitude = DegreesConverter.FromOTALongitude (oLotDataObject.physicalLongitude), //WARN: Server (SQL) converts Latitude and Longitude here.
				CorporateApprovalFlag = oLotDataObject.corporateApprovalFlag,
				BusinessUnitApprovalFlag = oLotDataObject.businessUnitApprovalFlag,
				PropertyApprovalFlag = oLotDataObject.propertyApprovalFlag,
				PropertyName = oLotDataObject.propertyName, 
				BusinessUnitID = oLotDataObject.businessUnitID, 
				BusinessUnitName = oLotDataObject.businessUnitName, 
				CorporationID = oLotDataObject.corporationID, 
				CorporationName = oLotDataObject.corporationName
			};
			return oLot;
		} /* LotConverterForBulkInsert() */

		/// <summary>
		/// Writes every stored property, lot and space to the trace in that order, and returns true
		/// in all cases, including when the store does not resolve.
		/// </summary>
		public async Task<bool> DumpAll()
		{
			PropertyDataModel oPropertyDM = TinyIoCContainer.Current.Resolve<PropertyDataModel>();
			if (oPropertyDM != null) 
			{
				List<Property> oProperties = await oPropertyDM.QueryProperties();
				Logger.Trace("[PropertyModel:DumpAll] oProperties="+(oProperties != null ? string.Concat(oProperties.Select(o => o.ToString())) : "NULL!!!"));
				List<Lot> oLots = await oPropertyDM.QueryLots();
				Logger.Trace("[PropertyModel:DumpAll] oLots="+(oLots != null ? string.Concat(oLots.Select(o => o.ToString())) : "NULL!!!"));
				List<Space> oSpaces = await oPropertyDM.QuerySpaces();
				Logger.Trace("[PropertyModel:DumpAll] oSpaces="+(oSpaces != null ? string.Concat(oSpaces.Select(o => o.ToString())) : "NULL!!!"));
			}
			return true;
		} /* DumpAll() */

		/// <summary>
		/// Returns the result of Destroy, or false when PropertyDataModel does not resolve, so a
		/// false can mean either case.
		/// </summary>
		public async Task<bool> SessionClosed()
		{
			bool bResult = false;
			Logger.Trace("[PropertyModel:SessionClosed]");
			PropertyDataModel oPropertyDM = TinyIoCContainer.Current.Resolve<PropertyDataModel>();
			if (oPropertyDM != null) 
			{
				bResult = await oPropertyDM.Destroy();
			}
			Logger.Trace("[PropertyModel:SessionClosed] bSuccess="+bResult);
			return bResult;
		} /* SessionClosed() */
		#endregion protected functions

		/// <summary>
		/// Plain ISummaryCount carrier that passes one lot's counts and timestamp to
		/// UpdateSummaryCountForLot.
		/// </summary>
		protected class SimpleSummaryCount : ISummaryCount 
		{
			public long CompanyLotId {get; set;}
			public long SummaryCountWaiting {get; set;}
			public long SummaryCountViolation {get; set;}
			public DateTime SummaryCountTimestamp {get; set;}
		}			
	} /* class PropertyModel */
} /* QuameFen.Shared.Core.Models.PrivateProperty.Properties */
