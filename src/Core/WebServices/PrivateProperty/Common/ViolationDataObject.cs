/*
 * Property bag for one violation and the lot, vehicle, tow job and approvals tied to it, with no
 * logic of its own. IDs are long except the two tow job values, which are int. Required times are
 * DateTime and optional ones DateTime?, so a missing optional time is null while a missing
 * required one is default(DateTime).
 */
using System;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.Common
{
    /// <summary>
    /// A violation (or opportunity) as the back office sends it. Times are UTC; clientToken is the
    /// device's offline ID the violation was created with, null when it was created elsewhere.
    /// </summary>
    public class ViolationDataObject
    {
        public long violationID { get; set; }

        public string clientToken { get; set; }

        public long violationTypeID { get; set; }

        public long patrolJobID { get; set; }

        public long companyID { get; set; }

        public long companyLotID { get; set; }

        public long vehicleID { get; set; }

        public long sessionID { get; set; }

        public string username { get; set; }

        public string space { get; set; }

        /// <summary>
        /// Not nullable, so when unset it holds DateTime.MinValue; test for that rather than for
        /// null.
        /// </summary>
        public DateTime statusTime { get; set; }

        public string category { get; set; }

        public string driverNotes { get; set; }

        public GPSDataObject GPS { get; set; }

        public string address1 { get; set; }

        public string city { get; set; }

        public string state { get; set; }

        public string zip { get; set; }

        public string vehicleYear { get; set; }

        public string vehicleColor { get; set; }

        public string vehicleMake { get; set; }

        public string vehicleModel { get; set; }

        public string vin { get; set; }

        public string license { get; set; }

        public string licenseState { get; set; }

        public long disallowmentRuleID { get; set; }

        public string status { get; set; }

        public bool warningTagRequiredFlag { get; set; }

        public bool userEntryFlag { get; set; }

        public bool preapprovalRequiredFlag { get; set; }

        public bool attendanceRequiredFlag { get; set; }

        public string gracePeriod { get; set; }

        public bool documentsAvailableFlag { get; set; }

        public DateTime? warningTagTime { get; set; }

        public string preapprovalUsername { get; set; }

        public DateTime? preapprovalTime { get; set; }

        public DateTime? lastApprovalNoticeTime { get; set; }

        public DateTime createdDate { get; set; }

        public DateTime? opportunityTime { get; set; }

        /// <summary>
        /// Text beside the nullable opportunityTime. Nothing here derives one from the other, so
        /// each must be set on its own.
        /// </summary>
        public string opportunityTimeCalculated { get; set; }

        public DateTime? cancelledTime { get; set; }

        /// <summary>
        /// An int, not a long like the other IDs, so a tow job ID beyond Int32 range cannot be
        /// stored here; 0 is the value when none is set.
        /// </summary>
        public int towJobID { get; set; }

        public int towJobStatusID { get; set; }

        public string towJobStatus { get; set; }

        public string towJobAssignedDriverNumber { get; set; }

        public string towJobAssignedDriverName { get; set; }

        public string towJobAssignedTruckNumber { get; set; }

        public bool isDeleted { get; set; }

        public string lotName { get; set; }

        public string violationDescription { get; set; }

        public string jobStatus { get; set; }

        public string driverUsername { get; set; }

        public string vehicleDescription { get; set; }

        public string caseNumber { get; set; }

        /// <summary>
        /// Nullable like the other optional times and independent of caseNumber in this class, so a
        /// number can be present without a time, or the reverse.
        /// </summary>
        public DateTime? caseNumberTime { get; set; }
    }
}
