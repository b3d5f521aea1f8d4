/*
 * Stores and retrieves Patrol rows in a local SQLite database by building on the generic
 * RangerDataModel helpers. The table hooks create and drop only the Patrol table. Each public
 * method turns a Patrol or an id into a lambda predicate, plus an update action where needed, and
 * passes it to an inherited method such as Insert, Update, Delete, Query, QueryFirst or
 * QueryCount. Null Patrol arguments short-circuit to false without reaching those helpers. List
 * queries always return a list, never null, while the single-row lookup returns null when nothing
 * matches.
 */
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.Core.Database.Common;
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuameFen.Shared.Core.Database.PrivateProperty.Patrols
{
    /// <summary>
    /// PatrolJobID is the key used for every single-row operation, and CompanyLotID is used for the
    /// per-lot queries.
    /// </summary>
    public class PatrolDataModel : RangerDataModel
    {
        public PatrolDataModel()
        {
            Logger.Trace("[PatrolDataModel:PatrolDataModel]");
        }

        /// <summary>
        /// Only the Patrol table is created, with CreateFlags.None, and the library's result is
        /// returned unchanged.
        /// </summary>
        protected override async Task<CreateTablesResult> CreateTables(SQLiteAsyncConnection oConn)
        {
            Logger.Trace("[PatrolDataModel:CreateTables]");

            CreateTablesResult oResult = await oConn.CreateTablesAsync(CreateFlags.None, typeof(Patrol));

            return oResult;
        }

        /// <summary>
        /// With a single table, the final result is just the DropTableAsync return value passed
        /// through; adding tables would mean combining their results here.
        /// </summary>
        protected override async Task<int> DropTables(SQLiteAsyncConnection oConn)
        {

            Logger.Trace("[PatrolDataModel:DropTables]");

            int iResult1 = await oConn.DropTableAsync<Patrol>();
            Logger.Trace("[PatrolDataModel:DropTables] iResult1=" + iResult1);

            // Determine final result
            int iResult = iResult1;
            Logger.Trace("[PatrolDataModel:DropTables] FINAL iResult1=" + iResult);

            return iResult;
        }

        /// <summary>
        /// Seeds six fixed rows with PatrolJobID 1 to 6: the first four have LotID 1 and the last
        /// two LotID 2. Only PatrolJobID, LotID and LotName are set, so every other column keeps
        /// its default value.
        /// </summary>
        public async Task<bool> Populate()
        {
            Logger.Trace("[PatrolDataModel:Populate:1]");

            // Build list of default data
            List<Patrol> oPatrols = new List<Patrol>();
            oPatrols.Add(new Patrol() { PatrolJobID = 1, LotID = 1, LotName = "Lot Alpha" });
            oPatrols.Add(new Patrol() { PatrolJobID = 2, LotID = 1, LotName = "Lot Bravo" });
            oPatrols.Add(new Patrol() { PatrolJobID = 3, LotID = 1, LotName = "Lot Charlie" });
            oPatrols.Add(new Patrol() { PatrolJobID = 4, LotID = 1, LotName = "Lot Delta" });
            oPatrols.Add(new Patrol() { PatrolJobID = 5, LotID = 2, LotName = "Lot Echo" });
            oPatrols.Add(new Patrol() { PatrolJobID = 6, LotID = 2, LotName = "Lot Bravo" });

            return await Populate(oPatrols);
        }

        /// <summary>
        /// Success means the inserted count equals the expected count. For example, 6 rows with
        /// BulkInsert returning 6 gives true, and a return of 5 gives false. A null list leaves
        /// both counts at 0, so it reports true.
        /// </summary>
        public async Task<bool> Populate(List<Patrol> oPatrols)
        {

            int iInserted = 0;
            int iExpected = 0;

            Logger.Trace("[PatrolDataModel:Populate:2]");

            // Insert patrols (if any)
            if (oPatrols != null)
            {
                iExpected += oPatrols.Count;
                try
                {
                    // An exception here is logged and swallowed, leaving iInserted at 0, so any
                    // non-empty list then reports false instead of throwing.
                    iInserted += await BulkInsert(oPatrols);
                }
                catch (Exception eException)
                {
                    Logger.Trace("[PatrolDataModel:Populate] EXCEPTION E1=" + eException.ToString());
                }
            }

            bool bSuccess = (iInserted == iExpected);

            Logger.Trace("[PatrolDataModel:Populate] iInserted=" + iInserted);
            Logger.Trace("[PatrolDataModel:Populate] iExpected=" + iExpected);
            Logger.Trace("[PatrolDataModel:Populate] bSuccess=" + bSuccess);

            return bSuccess;
        }

        /// <summary>
        /// A null record returns false without calling the base. Otherwise the record goes to the
        /// base Insert together with a predicate on its PatrolJobID, and the base result is
        /// returned.
        /// </summary>
        public async Task<bool> InsertPatrol(Patrol oPatrol)
        {

            bool bSuccess = false;

            Logger.Trace("[PatrolDataModel:InsertPatrol]");

            if (oPatrol != null)
            {
                bSuccess = await Insert(oPatrol, x => (x.PatrolJobID == oPatrol.PatrolJobID));
            }

            Logger.Trace("[PatrolDataModel:InsertPatrol] bSuccess=" + bSuccess);

            return bSuccess;
        }

        /// <summary>
        /// Copies the incoming values onto the stored row whose PatrolJobID matches; the id itself
        /// is the match key and is not copied.
        /// </summary>
        public async Task<bool> UpdatePatrol(Patrol oPatrol)
        {

            bool bSuccess = false;

            Logger.Trace("[PatrolDataModel:UpdatePatrol]");

            if (oPatrol != null)
            {
                // Status and StatusTime are not in this list, so a full update leaves them as
                // stored; they change only through UpdatePatrolStatus.
                Action<Patrol> pUpdateAction = (oPatrolRecord) =>
                {
                    oPatrolRecord.LotName = oPatrol.LotName;
                    oPatrolRecord.PropertyName = oPatrol.PropertyName;
                    oPatrolRecord.JobDescription = oPatrol.JobDescription;
                    oPatrolRecord.Notes = oPatrol.Notes;
                    oPatrolRecord.AccountCode = oPatrol.AccountCode;
                    oPatrolRecord.AccountName = oPatrol.AccountName;
                    oPatrolRecord.AcctID = oPatrol.AcctID;
                    oPatrolRecord.AssignedSessionID = oPatrol.AssignedSessionID;
                    oPatrolRecord.AssignedUsername = oPatrol.AssignedUsername;
                    oPatrolRecord.AssignmentStatus = oPatrol.AssignmentStatus;
                    oPatrolRecord.CompanyID = oPatrol.CompanyID;
                    oPatrolRecord.CompanyLotID = oPatrol.CompanyLotID;
                    oPatrolRecord.CreateTime = oPatrol.CreateTime;
                    oPatrolRecord.CustomerPickupPreferredLot = oPatrol.CustomerPickupPreferredLot;
                    oPatrolRecord.IsDeleted = oPatrol.IsDeleted;
                    oPatrolRecord.JobDescription = oPatrol.JobDescription;
                    oPatrolRecord.LotID = oPatrol.LotID;
                    oPatrolRecord.LotName = oPatrol.LotName;
                    oPatrolRecord.LotNotes = oPatrol.LotNotes;
                    oPatrolRecord.LotSecurityFlag = oPatrol.LotSecurityFlag;
                    oPatrolRecord.MappingAvailableFlag = oPatrol.MappingAvailableFlag;
                    oPatrolRecord.Notes = oPatrol.Notes;
                    oPatrolRecord.NumberedSpacesFlag = oPatrol.NumberedSpacesFlag;
                    oPatrolRecord.NumberOfSpaces = oPatrol.NumberOfSpaces;
                    oPatrolRecord.NumberOfVehicles = oPatrol.NumberOfVehicles;
                    oPatrolRecord.ParkingGarageFlag = oPatrol.ParkingGarageFlag;
                    oPatrolRecord.ParkingGarageHeightFeet = oPatrol.ParkingGarageHeightFeet;
                    oPatrolRecord.ParkingGarageHeightInches = oPatrol.ParkingGarageHeightInches;
                    oPatrolRecord.PatrolFlag = oPatrol.PatrolFlag;
                    oPatrolRecord.PatrolPriority = oPatrol.PatrolPriority;
                    oPatrolRecord.PermitsRequiredFlag = oPatrol.PermitsRequiredFlag;
                    oPatrolRecord.PhysicalAddress = oPatrol.PhysicalAddress;
                    oPatrolRecord.PhysicalAddress1 = oPatrol.PhysicalAddress1;
                    oPatrolRecord.PhysicalCity = oPatrol.PhysicalCity;
                    oPatrolRecord.PhysicalLatitude = oPatrol.PhysicalLatitude;
                    oPatrolRecord.PhysicalLongitude = oPatrol.PhysicalLongitude;
                    oPatrolRecord.PhysicalPhone = oPatrol.PhysicalPhone;
                    oPatrolRecord.PhysicalState = oPatrol.PhysicalState;
                    oPatrolRecord.PhysicalZip = oPatrol.PhysicalZip;
                    oPatrolRecord.PoliceJurisdiction = oPatrol.PoliceJurisdiction;
                    oPatrolRecord.PoliceJurisdictionPhone = oPatrol.PoliceJurisdictionPhone;
                    oPatrolRecord.PropertyName = oPatrol.PropertyName;
                    oPatrolRecord.Reason = oPatrol.Reason;
                    oPatrolRecord.ReceivedDate = oPatrol.ReceivedDate;
                    oPatrolRecord.ScheduledDate = oPatrol.ScheduledDate;
                    oPatrolRecord.TruckEntryPreferredStreet = oPatrol.TruckEntryPreferredStreet;
                    oPatrolRecord.Username = oPatrol.Username;
                    oPatrolRecord.Zone = oPatrol.Zone;
                };

                Logger.Trace("[PatrolDataModel:UpdatePatrol] oPatrol.PatrolJobID=" + oPatrol.PatrolJobID);
                // The predicate captures oPatrol, so the match uses the caller's PatrolJobID at
                // the moment the base Update evaluates it.
                bSuccess = await Update<Patrol>(x => (x.PatrolJobID == oPatrol.PatrolJobID), pUpdateAction);
            }

            Logger.Trace("[PatrolDataModel:UpdatePatrol] bSuccess=" + bSuccess);

            return bSuccess;
        }

        /// <summary>
        /// Convenience overload that unpacks PatrolJobID; a null record returns false without any
        /// database call.
        /// </summary>
        public async Task<bool> UpdatePatrolStatus(Patrol oPatrol, string sNewStatus, DateTime dNewStatusTime)
        {

            bool bSuccess = false;

            Logger.Trace("[PatrolDataModel:UpdatePatrolStatus:2] ");

            if (oPatrol != null)
            {
                bSuccess = await UpdatePatrolStatus(oPatrol.PatrolJobID, sNewStatus, dNewStatusTime);
            }

            return bSuccess;
        }

        /// <summary>
        /// Changes only Status and StatusTime on the matching row. The log line gives ForceString
        /// an explicit fallback text for a null status, while the stored value uses ForceString's
        /// default fallback.
        /// </summary>
        public async Task<bool> UpdatePatrolStatus(long lPatrolJob, string sNewStatus, DateTime dNewStatusTime)
        {
            Logger.Trace("[PatrolDataModel:UpdatePatrolStatus] lPatrolJob=" + lPatrolJob);
            Logger.Trace("[PatrolDataModel:UpdatePatrolStatus] sStatus=" + StringUtilities.ForceString(sNewStatus, "NULL!!"));

            Action<Patrol> pUpdateAction = (oPatrolRecord) =>
            {
                oPatrolRecord.Status = StringUtilities.ForceString(sNewStatus);
                oPatrolRecord.StatusTime = dNewStatusTime;
            };

            return await Update<Patrol>(x => (x.PatrolJobID == lPatrolJob), pUpdateAction);
        }

        /// <summary>
        /// Delegates to the generic base helper with a PatrolJobID predicate, so the field written
        /// is whatever that helper sets on ILastAlertDateTime rows.
        /// </summary>
        public async Task<bool> UpdateLastAlertDateTime(long lPatrolJobId)
        {
            Logger.Trace("[PatrolDataModel:UpdateLastAlertDateTime] lPatrolJobId=" + lPatrolJobId);
            return (await base.UpdateLastAlertDateTime<Patrol>(x => (x.PatrolJobID == lPatrolJobId)));
        }

        /// <summary>
        /// A null record returns false; otherwise the record's PatrolJobID is passed to the id
        /// overload.
        /// </summary>
        public async Task<bool> DeletePatrol(Patrol oPatrol)
        {
            bool bSuccess = false;

            if (oPatrol != null)
            {
                bSuccess = await DeletePatrol(oPatrol.PatrolJobID);
            }

            return bSuccess;
        }

        /// <summary>
        /// The base Delete's result is returned unchanged.
        /// </summary>
        public async Task<bool> DeletePatrol(long lPatrolJobID)
        {
            return (await Delete<Patrol>(x => (x.PatrolJobID == lPatrolJobID)));
        }

        /// <summary>
        /// A null filter selects every row, sorted on ReceivedDate. A null result becomes an empty
        /// list so callers can iterate without a null check.
        /// </summary>
        public async Task<List<Patrol>> QueryAllPatrols()
        {
            List<Patrol> oPatrols = null;

            Logger.Trace("[PatrolDataModel:QueryAllPatrols]");

            List<Patrol> oQueryResult = await Query<Patrol, DateTime>(null, x => x.ReceivedDate, true);
            if (oQueryResult != null)
            {
                Logger.Trace("[PatrolDataModel:QueryAllPatrols] oQueryResult.Count=" + oQueryResult.Count);
                oPatrols = oQueryResult;
            }
            else
            {
                Logger.Trace("[PatrolDataModel:QueryAllPatrols] Not Found");
                oPatrols = new List<Patrol>(); // Return empty list for clients that expect non-null on return
            }

            Logger.Trace("[PatrolDataModel:QueryAllPatrols] Complete");

            return oPatrols;
        }

        /// <summary>
        /// Same shape as QueryAllPatrols, but filtered on CompanyLotID; a null result likewise
        /// becomes an empty list.
        /// </summary>
        public async Task<List<Patrol>> QueryByCompanyLotID(long lCompanyLotID)
        {
            List<Patrol> oPatrols = null;

            Logger.Trace("[PatrolDataModel:QueryByCompanyLotID] lCompanyLotID=" + lCompanyLotID);

            List<Patrol> oQueryResult = await Query<Patrol, DateTime>(x => (x.CompanyLotID == lCompanyLotID), x => x.ReceivedDate, true);
            if (oQueryResult != null)
            {
                Logger.Trace("[PatrolDataModel:QueryByCompanyLotID] oQueryResult.Count=" + oQueryResult.Count);
                oPatrols = oQueryResult;
            }
            else
            {
                Logger.Trace("[PatrolDataModel:QueryByCompanyLotID] Not Found");
                oPatrols = new List<Patrol>(); // Return empty list for clients that expect non-null on return
            }

            Logger.Trace("[PatrolDataModel:QueryByCompanyLotID] Complete");

            return oPatrols;
        }

        /// <summary>
        /// Unlike the list queries, this returns null when QueryFirst finds no row, so callers must
        /// check for null.
        /// </summary>
        public async Task<Patrol> QueryByPatrolID(long lPatrolJobID)
        {
            Patrol oPatrol = null;

            Logger.Trace("[PatrolDataModel:QueryByPatrolID] lPatrolJobID=" + lPatrolJobID);

            Patrol oQueryResult = await QueryFirst<Patrol>(x => (x.PatrolJobID == lPatrolJobID));
            if (oQueryResult != null)
            {
                Logger.Trace("[PatrolDataModel:QueryByPatrolID] Found");
                oPatrol = oQueryResult;
            }
            else
            {
                Logger.Trace("[PatrolDataModel:QueryByPatrolID] Not Found");
                oPatrol = null;
            }

            Logger.Trace("[PatrolDataModel:QueryByPatrolID] Complete");

            return oPatrol;
        }

        /// <summary>
        /// The test is only whether at least one stored row has this PatrolJobID; the count is the
        /// sole input, so a count of 1 or more gives true.
        /// </summary>
        public async Task<bool> QueryIsPatrolAssigned(long lPatrolJobID)
        {
            bool bAssigned = false;

            Logger.Trace("[PatrolDataModel:QueryIsPatrolAssigned] lPatrolJobID=" + lPatrolJobID);

            int iCount = await QueryCount<Patrol>(x => (x.PatrolJobID == lPatrolJobID));
            Logger.Trace("[PatrolDataModel:QueryIsPatrolAssigned] iCount=" + iCount);

            bAssigned = (iCount > 0);

            Logger.Trace("[PatrolDataModel:QueryIsPatrolAssigned] bAssigned=" + bAssigned);

            return bAssigned;
        }

        /// <summary>
        /// True when one or more rows share the CompanyLotID, so several patrols on one lot still
        /// give a single true.
        /// </summary>
        public async Task<bool> QueryIsPatrolAssignedByCompanyLotID(long lCompanyLotID)
        {
            bool bAssigned = false;

            Logger.Trace("[PatrolDataModel:QueryIsPatrolAssignedByCompanyLotID] lCompanyLotID=" + lCompanyLotID);

            int iCount = await QueryCount<Patrol>(x => (x.CompanyLotID == lCompanyLotID));
            Logger.Trace("[PatrolDataModel:QueryIsPatrolAssignedByCompanyLotID] iCount=" + iCount);

            bAssigned = (iCount > 0);

            Logger.Trace("[PatrolDataModel:QueryIsPatrolAssignedByCompanyLotID] bAssigned=" + bAssigned);

            return bAssigned;
        }
    }
}
