/*
 * Stores parking violations and the violation types defined for each company lot in a local SQLite
 * database through sqlite-net, and serves lookups, counts and edits on them. ViolationDataModel
 * creates and drops both tables, and each public method builds a LINQ expression that selects rows
 * by violation ID, offline ID or company lot ID. It passes that expression, sometimes with a sort
 * key or an edit delegate, to query, count, insert, update and delete helpers inherited from
 * RangerDataModel. Edits are delegates that copy new values onto the record handed to them, so any
 * field a delegate does not assign keeps the value that record already holds. ViolationSummary
 * pairs any ICompanyLotID item with its violation counts.
 */
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.Core.Database.Common;
using QuameFen.Shared.Core.Database.PrivateProperty.Common;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace QuameFen.Shared.Core.Database.PrivateProperty.Violations
{
    /// <summary>
    /// Holds no state of its own: every operation builds its row selection per call and delegates
    /// the storage work to RangerDataModel, which calls the CreateTables and DropTables overrides
    /// below.
    /// </summary>
    public class ViolationDataModel : RangerDataModel
    {
        

        public ViolationDataModel()
        {
            
            Logger.Trace("[ViolationDataModel:ViolationDataModel]");
        }

        protected override async Task<CreateTablesResult> CreateTables(SQLiteAsyncConnection oConn)
        {
            
            Logger.Trace("[ViolationDataModel:CreateTables]");


            // Creates both tables in one sqlite-net call; the returned CreateTablesResult holds
            // one outcome per table type and is passed back unchanged.
            CreateTablesResult oResult = await oConn.CreateTablesAsync<Violation, ViolationType>();

            return oResult;

        }

        protected override async Task<int> DropTables(SQLiteAsyncConnection oConn)
        {
            
            Logger.Trace("[ViolationDataModel:DropTables]");

            // The Violation table is dropped before the ViolationType table; each call returns its
            // own count.
            int iResult1 = await oConn.DropTableAsync<Violation>();
            int iResult2 = await oConn.DropTableAsync<ViolationType>();

            Logger.Trace("[ViolationDataModel:DropTables] iResult1=" + iResult1);
            Logger.Trace("[ViolationDataModel:DropTables] iResult2=" + iResult2);

            Logger.Trace("[ViolationDataModel:DropTables] FINAL iResult1=" + iResult1);

            // Only the count from the Violation drop is returned to the caller, so the
            // ViolationType result shows up in the trace log and nowhere else.
            return iResult1;
        }

        public async Task<Violation> QueryViolationByViolationID(long lViolationID)
        {
            
            Violation oResult = null;

            Logger.Trace("[ViolationDataModel:QueryViolationByViolationID] lViolationID=" + lViolationID);

            // The ID is captured in the expression so the base query can turn it into the row
            // filter; the first matching row is taken.
            Expression<Func<Violation, bool>> oMatchViolationID = f => f.ViolationID == lViolationID;

            // A null record means no row has this violation ID, and the method returns null in
            // that case as well.
            Violation oRecord = await base.QueryFirst<Violation>(oMatchViolationID);

            if (oRecord != null)
            {
                Logger.Trace("[ViolationDataModel:QueryViolationByViolationID] Found");

                oResult = oRecord;
            }
            else
            {
                Logger.Trace("[ViolationDataModel:QueryViolationByViolationID] Not Found");

                oResult = null;
            }

            Logger.Trace("[ViolationDataModel:QueryViolationByViolationID] Complete");

            return oResult;

        }

        public async Task<Violation> QueryViolationByOfflineID(string sOfflineID)
        {
            
            Violation oResult = null;

            // The normalised value, not the raw argument, is logged and captured in the match
            // below.
            string sValidatedOfflineID = StringUtilities.ForceString(sOfflineID);

            Logger.Trace("[ViolationDataModel:QueryViolationByOfflineID] sValidatedOfflineID=" + sValidatedOfflineID);

            Expression<Func<Violation, bool>> oMatchOfflineID = f => f.OfflineID == sValidatedOfflineID;

            // Only the first row with this offline ID is returned, even if several rows share it.
            Violation oRecord = await base.QueryFirst<Violation>(oMatchOfflineID);

            if (oRecord != null)
            {
                Logger.Trace("[ViolationDataModel:QueryViolationByOfflineID] Found");

                oResult = oRecord;
            }
            else
            {
                Logger.Trace("[ViolationDataModel:QueryViolationByOfflineID] Not Found");

                oResult = null;
            }

            Logger.Trace("[ViolationDataModel:QueryViolationByOfflineID] Complete");

            return oResult;

        }

        public async Task<List<Violation>> QueryViolationsByLot(long lCompanyLotID, bool bSortAscending = true)
        {
            
            List<Violation> oResult = null;

            Logger.Trace("[ViolationDataModel:QueryViolationsByLot] lCompanyLotID=" + lCompanyLotID);

            // Define the selection parameters
            Expression<Func<Violation, bool>> oMatchCompany = f => f.CompanyLotID == lCompanyLotID;

            // Define the sorting parameters
            Expression<Func<Violation, DateTime>> oSortCriteria = s => s.CreatedDate;


            // Rows for the lot are ordered by CreatedDate, oldest first unless bSortAscending is
            // false.
            List<Violation> oResults = await base.Query<Violation, DateTime>(oMatchCompany, oSortCriteria, bSortAscending);

            if (oResults != null)
            {
                Logger.Trace("[ViolationDataModel:QueryViolationsByLot] Found");

                oResult = oResults;
            }
            else
            {
                // A null result from the base query becomes an empty list, so callers of this
                // method never receive null.
                oResult = new List<Violation>();
            }

            Logger.Trace("[ViolationDataModel:QueryViolationsByLot] oResult.Count=" + oResult.Count);


            return oResult;
        }

        public async Task<List<ViolationType>> QueryViolationTypesByLot(long lCompanyLotID)
        {
            
            List<ViolationType> oResult = null;

            Logger.Trace("[ViolationDataModel:QueryViolationTypesByLot] lCompanyLotID=" + lCompanyLotID);

            // Define the selection parameters
            Expression<Func<ViolationType, bool>> oMatchCompany = f => f.CompanyLotID == lCompanyLotID;

            // Define the sorting parameters
            Expression<Func<ViolationType, string>> oSortCriteria = s => s.Description;


            // Violation types are always sorted ascending by Description; this method has no sort
            // flag.
            List<ViolationType> oResults = await base.Query<ViolationType, string>(oMatchCompany, oSortCriteria, true);

            if (oResults != null)
            {
                Logger.Trace("[ViolationDataModel:QueryViolationTypesByLot] Found");

                oResult = oResults;
            }
            else
            {
                // As with violations, a null base result is turned into an empty list.
                oResult = new List<ViolationType>();
            }

            Logger.Trace("[ViolationDataModel:QueryViolationTypesByLot] oResult.Count=" + oResult.Count);


            return oResult;
        }

        /// <summary>
        /// Returns exactly one summary per element of oItems, in input order, and an empty list
        /// when oItems is null. Each non-null item costs three count queries against the Violation
        /// table.
        /// </summary>
        public async Task<List<ViolationSummary<T>>> QueryViolationSummary<T>(List<T> oItems) where T : ICompanyLotID
        {
            
            List<ViolationSummary<T>> oResults = new List<ViolationSummary<T>>();

            if (oItems != null)
            {
                foreach (T oItem in oItems)
                {
                    

                    // These defaults stand for a null item: it still gets a summary, with all
                    // counts at zero and Assigned false.
                    int iNumViolations = 0;
                    int iNumOpportunities = 0;
                    int iNumWaiting = 0;
                    bool bAssigned = false;

                    if (oItem != null)
                    {
                        // Very simple class to make it easier to use linq below
                        ConcreteCompanyLotId oConcreteItem = new ConcreteCompanyLotId { CompanyLotID = oItem.CompanyLotID };

                        // Define the selection parameters
                        Expression<Func<Violation, bool>> oMatchCompany = f => f.CompanyLotID == oConcreteItem.CompanyLotID;
                        // The status values are matched as exact strings, so a row stored with any
                        // other spelling or case is not counted.
                        Expression<Func<Violation, bool>> oMatchOpportunityStatus = f => f.Status == "OPPORTUN";
                        Expression<Func<Violation, bool>> oMatchWaitingStatus = f => f.Status == "WAITING";

                        Logger.Trace("[ViolationDataModel:QueryNumberOfViolationsForPatrols] oItem.CompanyLotID=" + oItem.CompanyLotID);

                        // Example: a lot with 5 violations, 2 in OPPORTUN and 1 in WAITING gives
                        // ViolationCount 5, OpportunityCount 2, WaitingCount 1 and Assigned true.
                        iNumViolations = await base.QueryCount<Violation>(oMatchCompany);

                        // Assigned is derived from the total count alone, so a lot whose
                        // violations are all in other statuses is still assigned.
                        bAssigned = iNumViolations > 0;

                        // The list form takes the lot match together with the status match for
                        // this count.
                        iNumOpportunities = await base.QueryCount(new List<Expression<Func<Violation, bool>>>
                        {
                            oMatchCompany,
                            oMatchOpportunityStatus,
                        });

                        // Same pairing as above, with the WAITING status in place of OPPORTUN.
                        iNumWaiting = await base.QueryCount(new List<Expression<Func<Violation, bool>>>
                        {
                            oMatchCompany,
                            oMatchWaitingStatus,
                        });
                    }

                    Logger.Trace("[ViolationDataModel:QueryNumberOfViolationsForPatrols] iNumViolations=" + iNumViolations);

                    // Item keeps the caller's original object, even when it is null, so callers
                    // can line summaries up with their own list.
                    oResults.Add(new ViolationSummary<T>()
                    {
                        Item = oItem,
                        ViolationCount = iNumViolations,
                        OpportunityCount = iNumOpportunities,
                        WaitingCount = iNumWaiting,
                        Assigned = bAssigned
                    });

                }

            }


            Logger.Trace("[ViolationDataModel:QueryNumberOfViolationsForPatrols] oResults.Count=" + oResults.Count);
            return oResults;

        }

        public async Task<bool> InsertViolationTypes(long lCompanyLotID, List<ViolationType> oViolationTypes)
        {
            
            bool bSuccess = false;

            Logger.Trace("[ViolationDataModel:InsertViolationTypes]");

            // A null list returns false without touching the database; an empty list is still
            // passed to the base insert.
            if (oViolationTypes != null)
            {

                // The lot match goes to the base insert with the list. The lot ID is not compared
                // with the CompanyLotID values inside the list.
                bSuccess = await base.Insert(oViolationTypes, d => d.CompanyLotID == lCompanyLotID);
            }

            Logger.Trace("[ViolationDataModel:InsertViolationTypes] bSuccess=" + bSuccess);

            return bSuccess;
        }

        public async Task<bool> InsertViolations(long lCompanyLotID, List<Violation> oViolations)
        {
            
            bool bSuccess = false;

            Logger.Trace("[ViolationDataModel:InsertViolations]");

            if (oViolations != null)
            {

                // Works the same way as InsertViolationTypes, but for Violation rows, with the lot
                // match passed alongside the list.
                bSuccess = await base.Insert(oViolations, d => d.CompanyLotID == lCompanyLotID);
            }

            Logger.Trace("[ViolationDataModel:InsertViolations] bSuccess=" + bSuccess);

            return bSuccess;
        }

        public async Task<bool> InsertViolation(Violation oViolation)
        {
            
            bool bSuccess = false;

            Logger.Trace("[ViolationDataModel:InsertViolation]");

            if (oViolation != null)
            {
                // The match expression picks the existing rows that the base insert relates to
                // this record.
                Expression<Func<Violation, bool>> oMatchPK = null;

                // Must have an offline ID to make the below logic work properly
                if (oViolation.HistoricalOfflineID != null && oViolation.HistoricalOfflineID.Length > 0)
                {
                    // Adding the historical offline ID widens the match, so a row saved earlier
                    // under that offline ID is matched together with any row that has the same
                    // ViolationID.
                    oMatchPK = d => d.ViolationID == oViolation.ViolationID || d.OfflineID == oViolation.HistoricalOfflineID;
                    Logger.Trace("[ViolationDataModel:InsertViolation] Delete HistoricalOfflineID, if found");
                }
                else
                {
                    // Without a historical offline ID, only rows that share the server ViolationID
                    // are matched.
                    oMatchPK = d => d.ViolationID == oViolation.ViolationID;
                    Logger.Trace("[ViolationDataModel:InsertViolation] Do not delete HistoricalOfflineID");
                }

                // Returns false without calling the base insert when oViolation is null.
                bSuccess = await base.Insert(oViolation, oMatchPK);
            }

            Logger.Trace("[ViolationDataModel:InsertViolation] bSuccess=" + bSuccess);

            return bSuccess;
        }


        public async Task<bool> InsertOfflineViolation(Violation oViolation)
        {
            
            bool bSuccess = false;

            Logger.Trace("[ViolationDataModel:InsertViolation]");

            if (oViolation != null)
            {
                Expression<Func<Violation, bool>> oMatchPK = null;

                // Match based on OfflineID only, for offline violations
                oMatchPK = d => d.OfflineID == oViolation.OfflineID;
                
                // Only OfflineID is used, so a record with the same ViolationID but a different
                // OfflineID is not matched.
                bSuccess = await base.Insert(oViolation, oMatchPK);
            }

            Logger.Trace("[ViolationDataModel:InsertViolation] bSuccess=" + bSuccess);

            return bSuccess;
        }

        public async Task<bool> UpdateViolation(Violation oViolation)
        {
            
            bool bSuccess = false;

            Logger.Trace("[ViolationDataModel:UpdateViolation]");

            if (oViolation != null)
            {
                

                // Define the criteria to locate this item.
                Expression<Func<Violation, bool>> oMatchPK = null;
                // The row is found by ViolationID alone; the caller's OfflineID is copied onto it,
                // not used to find it.
                oMatchPK = m => m.ViolationID == oViolation.ViolationID;
                                                
                // Copies the caller's values onto the stored record field by field. Stored fields
                // not assigned here keep their values, for example the tow job status, lot, fee,
                // ticket and driver-note fields set by UpdateViolationTowJobStatus, and
                // LastApprovedSignatureDateTime.
                Action<Violation> oUpdate = delegate (Violation oViolationRecord)
                {
                    oViolationRecord.OfflineID = oViolation.OfflineID;
                    oViolationRecord.HistoricalOfflineID = oViolation.HistoricalOfflineID;
                    oViolationRecord.ViolationTypeID = oViolation.ViolationTypeID;

                    oViolationRecord.PatrolJobID = oViolation.PatrolJobID;
                    oViolationRecord.CompanyID = oViolation.CompanyID;
                    oViolationRecord.CompanyLotID = oViolation.CompanyLotID;
                    oViolationRecord.VehicleID = oViolation.VehicleID;
                    oViolationRecord.SessionID = oViolation.SessionID;
                    oViolationRecord.Username = oViolation.Username;
                    oViolationRecord.Space = oViolation.Space;
                    oViolationRecord.StatusTime = oViolation.StatusTime;

                    oViolationRecord.Category = oViolation.Category;

                    oViolationRecord.DriverNotes = oViolation.DriverNotes;

                    oViolationRecord.Latitude = oViolation.Latitude;
                    oViolationRecord.Longitude = oViolation.Longitude;
                    oViolationRecord.GpsTime = oViolation.GpsTime;

                    oViolationRecord.VehicleYear = oViolation.VehicleYear;
                    oViolationRecord.VehicleColor = oViolation.VehicleColor;
                    oViolationRecord.VehicleMake = oViolation.VehicleMake;
                    oViolationRecord.VehicleModel = oViolation.VehicleModel;
                    oViolationRecord.Vin = oViolation.Vin;

                    oViolationRecord.License = oViolation.License;
                    oViolationRecord.LicenseState = oViolation.LicenseState;

                    oViolationRecord.DisallowmentRuleID = oViolation.DisallowmentRuleID;
                    oViolationRecord.Status = oViolation.Status;

                    oViolationRecord.WarningTagRequiredFlag = oViolation.WarningTagRequiredFlag;
                    oViolationRecord.UserEntryFlag = oViolation.UserEntryFlag;
                    oViolationRecord.PreapprovalRequiredFlag = oViolation.PreapprovalRequiredFlag;
                    oViolationRecord.AttendanceRequiredFlag = oViolation.AttendanceRequiredFlag;
                    oViolationRecord.GracePeriod = oViolation.GracePeriod;
                    oViolationRecord.DocumentsAvailableFlag = oViolation.DocumentsAvailableFlag;

                    oViolationRecord.WarningTagTime = oViolation.WarningTagTime;
                    oViolationRecord.PreapprovalUsername = oViolation.PreapprovalUsername;
                    oViolationRecord.PreapprovalTime = oViolation.PreapprovalTime;
                    oViolationRecord.LastApprovalNoticeTime = oViolation.LastApprovalNoticeTime;
                    oViolationRecord.HistoricalOfflineID = oViolation.HistoricalOfflineID;

                    oViolationRecord.CreatedDate = oViolation.CreatedDate;
                    oViolationRecord.OpportunityTime = oViolation.OpportunityTime;
                    oViolationRecord.OpportunityTimeCalculated = oViolation.OpportunityTimeCalculated;
                    oViolationRecord.CancelledTime = oViolation.CancelledTime;

                    oViolationRecord.TowJobID = oViolation.TowJobID;
                    oViolationRecord.TowJobHostStatusID = oViolation.TowJobHostStatusID;
                    oViolationRecord.TowJobHostStatusDescription = oViolation.TowJobHostStatusDescription;

                    oViolationRecord.TowJobAssignedDriverNumber = oViolation.TowJobAssignedDriverNumber;
                    oViolationRecord.TowJobAssignedDriverName = oViolation.TowJobAssignedDriverName;
                    oViolationRecord.TowJobAssignedTruckNumber = oViolation.TowJobAssignedTruckNumber;

                    // IsDeleted is copied like any other field, so an update can clear or set the
                    // delete flag.
                    oViolationRecord.IsDeleted = oViolation.IsDeleted;

                    // Customized/calculated fields
                    oViolationRecord.LotName = oViolation.LotName;
                    // These derived display fields are copied as given and are not recalculated
                    // here.
                    oViolationRecord.ViolationDescription = oViolation.ViolationDescription;
                    oViolationRecord.JobStatus = oViolation.JobStatus;
                    oViolationRecord.DriverUsername = oViolation.DriverUsername;

                    oViolationRecord.VehicleDescription = oViolation.VehicleDescription;

                    oViolationRecord.CaseNumber = oViolation.CaseNumber;
                    oViolationRecord.CaseNumberTime = oViolation.CaseNumberTime;


                };

                // Save the updated record
                bSuccess = await Update(oMatchPK, oUpdate);

            }


            Logger.Trace("[ViolationDataModel:UpdateViolation] bSuccess=" + bSuccess);

            // Return the final result
            return bSuccess;

        }

        public async Task<bool> UpdateViolationStatus(Violation oViolation, string sNewStatus, DateTime dNewStatusTime, string sDriverNotes)
        {
            bool bSuccess = false;

            Logger.Trace("[ViolationDataModel:UpdateViolationStatus:2] ");


            if (oViolation != null)
            {
                // Only ViolationID is read from the passed object; its other fields, including its
                // own Status, are ignored. A null violation returns false without any database
                // call.
                bSuccess = await UpdateViolationStatus(oViolation.ViolationID, sNewStatus, dNewStatusTime, sDriverNotes);
            }
            
            return bSuccess;
        }

        public async Task<bool> UpdateViolationStatus(long lViolationID, string sNewStatus, DateTime dNewStatusTime, string sDriverNotes)
        {
            

            Logger.Trace("[ViolationDataModel:UpdateViolationStatus] lViolationID=" + lViolationID);
            Logger.Trace("[ViolationDataModel:UpdateViolationStatus] sStatus=" + StringUtilities.ForceString(sNewStatus, "NULL!!"));


            // Define the criteria to locate this item.
            Expression<Func<Violation, bool>> oMatchPK = null;
            // The update targets the row with this ViolationID; the result of the base Update is
            // returned as is.
            oMatchPK = m => m.ViolationID == lViolationID;

            Action<Violation> oUpdate = delegate (Violation oViolationRecord)
            {
                // The status is normalised before it is stored, and StatusTime is always
                // overwritten with the given time.
                oViolationRecord.Status = StringUtilities.ForceString(sNewStatus);
                oViolationRecord.StatusTime = dNewStatusTime;

                // Null means leave the notes alone, while an empty string clears them. For
                // example, passing "" replaces existing notes with "", but passing null keeps
                // them.
                if (sDriverNotes != null)
                {
                    oViolationRecord.DriverNotes = sDriverNotes;
                }
            };


            // Save the updated record
            bool bSuccess = await Update(oMatchPK, oUpdate);


            // Return the final result
            return bSuccess;
        }

        public async Task<bool> UpdateViolationTowJobStatus(Violation oViolation, long lNewTowJobStatus, DateTime dNewStatusTime, string sDroppedFee, long? lLotID, string sTicketNumber, string sDriverNotes)
        {
            bool bSuccess = false;

            Logger.Trace("[ViolationDataModel:UpdateViolationTowJobStatus:2] ");


            if (oViolation != null)
            {
                // Only ViolationID is taken from the object, and a null violation returns false.
                bSuccess = await UpdateViolationTowJobStatus(oViolation.ViolationID, lNewTowJobStatus, dNewStatusTime, sDroppedFee, lLotID, sTicketNumber, sDriverNotes);
            }

            return bSuccess;
        }

        public async Task<bool> UpdateViolationTowJobStatus(long lViolationID, long lNewTowJobStatus, DateTime dNewStatusTime, string sDroppedFee, long? lLotID, string sTicketNumber, string sDriverNotes)
        {
            Logger.Trace("[ViolationDataModel:UpdateViolationTowJobStatus] lViolationID=" + lViolationID);
            Logger.Trace("[ViolationDataModel:UpdateViolationTowJobStatus] lNewTowJobStatus=" + lNewTowJobStatus);

            // Define the criteria to locate this item.
            Expression<Func<Violation, bool>> oMatchPK = null;
            oMatchPK = m => m.ViolationID == lViolationID;

            // The tow job status ID and its time are always written; the four optional values are
            // written only when they are supplied.
            Action<Violation> oUpdate = delegate (Violation oViolationRecord)
            {
                oViolationRecord.TowJobStatusID = lNewTowJobStatus;
                oViolationRecord.TowJobStatusTime = dNewStatusTime;

                // Each null check below keeps the stored value. For example, a call with only
                // lLotID set changes the lot but keeps the stored fee, ticket number and notes.
                if (sDroppedFee != null)
                {
                    oViolationRecord.TowJobDroppedFee = sDroppedFee;
                }

                // lLotID is nullable so that "no change" can be told apart from an actual lot
                // value.
                if (lLotID.HasValue)
                {
                    oViolationRecord.TowJobLotID = lLotID.Value;
                }

                if (sTicketNumber != null)
                {
                    oViolationRecord.TowJobTicketNumber = sTicketNumber;
                }

                if (sDriverNotes != null)
                {
                    oViolationRecord.TowJobDriverNotes = sDriverNotes;
                }

            };


            // Save the updated record
            bool bSuccess = await Update(oMatchPK, oUpdate);


            // Return the final result
            return bSuccess;
        }

        public async Task<bool> UpdateViolationDetail(Violation oViolation, string sVehicleYear, string sVehicleColor, string sVehicleMake, string sVehicleModel, string sVIN, string sLicensePlate, string sLicenseState, string sCaseNumber)
        {
            bool bSuccess = false;

            Logger.Trace("[ViolationDataModel:UpdateViolationDetail:2] ");


            if (oViolation != null)
            {
                // Again only ViolationID is read from the passed object.
                bSuccess = await UpdateViolationDetail(oViolation.ViolationID, sVehicleYear, sVehicleColor, sVehicleMake, sVehicleModel, sVIN, sLicensePlate, sLicenseState, sCaseNumber);
            }

            return bSuccess;
        }

        public async Task<bool> UpdateViolationDetail(long lViolationID, string sVehicleYear, string sVehicleColor, string sVehicleMake, string sVehicleModel, string sVIN, string sLicensePlate, string sLicenseState, string sCaseNumber)
        {
            Logger.Trace("[ViolationDataModel:UpdateViolationTowJobStatus] lViolationID=" + lViolationID);

            // Define the criteria to locate this item.
            Expression<Func<Violation, bool>> oMatchPK = null;
            oMatchPK = m => m.ViolationID == lViolationID;

            // Unlike the tow job update, every argument is written, even when it is null, so a
            // null argument clears that field.
            Action<Violation> oUpdate = delegate (Violation oViolationRecord)
            {
                oViolationRecord.VehicleYear = sVehicleYear;
                oViolationRecord.VehicleColor = sVehicleColor;
                oViolationRecord.VehicleMake = sVehicleMake;
                oViolationRecord.VehicleModel = sVehicleModel;
                // Runs after the year, color, make and model are assigned, so the record it is
                // called on already holds the new values when the description is built.
                oViolationRecord.VehicleDescription = oViolationRecord.GenerateVehicleDescription();
                oViolationRecord.Vin = sVIN;
                oViolationRecord.License = sLicensePlate;
                oViolationRecord.LicenseState = sLicenseState;

                oViolationRecord.CaseNumber = sCaseNumber;

            };

            // Save the updated record
            bool bSuccess = await Update(oMatchPK, oUpdate);


            // Return the final result
            return bSuccess;
        }


        public async Task<bool> UpdateLastAlertDateTime(long lViolationID)
        {
            

            Logger.Trace("[ViolationDataModel:UpdateLastAlertDateTime] lViolationID=" + lViolationID);

            // Define the criteria to locate this item.
            Expression<Func<Violation, bool>> oMatchPK = null;
            // The timestamp write itself is done by the base helper; this method only supplies the
            // ViolationID match.
            oMatchPK = m => m.ViolationID == lViolationID;

            // Save the updated record
            bool bSuccess = await base.UpdateLastAlertDateTime(oMatchPK);

            // Return the final result
            return bSuccess;
        }

        public async Task<bool> UpdateLastApprovedSignatureDateTime(long lViolationID)
        {
            bool bSuccess = false;

            Logger.Trace("[RangerDataModel:UpdateLastApprovedSignatureDateTime]");

            Expression<Func<Violation, bool>> oMatchPK = null;
            oMatchPK = m => m.ViolationID == lViolationID;


            Action<Violation> oUpdate = delegate (Violation oRecord)
            {
                // The time is local time taken when the delegate runs, not when this method was
                // called.
                oRecord.LastApprovedSignatureDateTime = DateTime.Now;
            };


            bSuccess = await Update(oMatchPK, oUpdate);


            Logger.Trace("[RangerDataModel:UpdateLastApprovedSignatureDateTime] bSuccess=" + bSuccess);

            return bSuccess;

        }

        public async Task<bool> DeleteViolationTypes(long lCompanyLotID)
        {
            
            bool bSuccess = false;

            Logger.Trace("[ViolationDataModel:DeleteViolationTypes]");


            // Removes every violation type for the lot at once; other lots' types are kept.
            bSuccess = await base.Delete<ViolationType>(d => d.CompanyLotID == lCompanyLotID);

            Logger.Trace("[ViolationDataModel:DeleteViolationTypes] bSuccess=" + bSuccess);

            return bSuccess;

        }

        public async Task<bool> DeleteViolation(Violation oViolation)
        {
            
            bool bSuccess = false;

            if (oViolation != null)
            {
                // A null violation returns false; otherwise deletion is by ViolationID only.
                bSuccess = await DeleteViolation(oViolation.ViolationID);
            }

            return bSuccess;

        }

        public async Task<bool> DeleteViolation(long lViolationID)
        {
            
            bool bSuccess = false;

            // Form the match (WHERE) clause
            Expression<Func<Violation, bool>> oMatchClause = d => d.ViolationID == lViolationID;

            // The base delete gets the ID match; any row with this ViolationID is covered by it.
            bSuccess = await base.Delete(oMatchClause);

            return bSuccess;

        }


        public async Task<bool> DeleteOfflineViolation(string sOfflineID)
        {
            
            bool bSuccess = false;

            // Form the match (WHERE) clause; a null or empty ID names no offline record (server
            // violations are stored with an empty OfflineID), so nothing is deleted.
            Expression<Func<Violation, bool>> oMatchClause = d => d.OfflineID == sOfflineID;

            // The empty-ID check runs after the expression is built, so the expression is simply
            // never used for a null or empty ID.
            if (!string.IsNullOrEmpty(sOfflineID))
            {
                bSuccess = await base.Delete(oMatchClause);
            }

            return bSuccess;

        }

        /// <summary>
        /// A non-generic holder used by QueryViolationSummary, so the lot ID captured in its
        /// expressions comes from a concrete class and not from the generic item type.
        /// </summary>
        protected class ConcreteCompanyLotId : ICompanyLotID
        {
            public long CompanyLotID { get; set; }
        }
        
    }

    /// <summary>
    /// One row per violation type offered at a company lot; several rows can share a
    /// ViolationTypeID because the primary key is a separate local counter.
    /// </summary>
    public class ViolationType : BririDex.Shared.Core.Database.BaseTable
    {
        /// <summary>
        /// A local auto-increment key assigned by SQLite on insert, independent of ViolationTypeID.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ViolationTypeInternalID { get; set; }

        /// <summary>
        /// Indexed but not unique, so the same type ID may appear once for each lot that uses it.
        /// </summary>
        [Indexed]
        public long ViolationTypeID { get; set; }

        /// <summary>
        /// Indexed because lookups, bulk inserts and deletes in ViolationDataModel all select by
        /// lot.
        /// </summary>
        [Indexed]
        public long CompanyLotID { get; set; }

        public long CompanyID { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Nullable, so a type can be stored with no order; QueryViolationTypesByLot sorts by
        /// Description, not by this value.
        /// </summary>
        public int? Order { get; set; }

        public string Category { get; set; }

        public string RulesCount { get; set; }

        public string LotCount { get; set; }

        public bool WarningTagRequiredPossibly { get; set; }

        public bool IsDeleted { get; set; }
    }

    /// <summary>
    /// Result row of QueryViolationSummary; the counts are all zero and Assigned is false when Item
    /// is null.
    /// </summary>
    public class ViolationSummary<T>  where T : ICompanyLotID
    {
        public T Item { get; set; } // The job/workorder
        public bool Assigned { get; set; } // Whether this job/workorder has any violations
        public int WaitingCount { get; set; } // How many in the WAITING status
        
        public int ViolationCount { get; set; } // How many violations for this job/workorder
        public int OpportunityCount { get; set; } // How many in the OPPORTUNITY status
    }



}
