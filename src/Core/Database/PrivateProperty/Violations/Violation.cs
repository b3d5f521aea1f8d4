/*
 * Defines the Violation row stored through the SQLite-net library, with locally held fields
 * alongside web application fields, plus helpers that turn its raw fields into display text. The
 * formatting helpers trim their inputs, skip empty parts and fall back to a caller-supplied
 * default. Two predicates classify a row: IsOfflineViolation by its server id and IsTowable by its
 * status.
 */
using BririDex.Shared.Core.Database;
using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.Core.Database.PrivateProperty.Common;
using SQLite;
using System;
using System.Text;

namespace QuameFen.Shared.Core.Database.PrivateProperty.Violations
{
    /// <summary>
    /// Implements ILastAlertDateTime through the LastAlertDateTime property, so generic helpers
    /// that work on that interface can use Violation rows.
    /// </summary>
    public class Violation : BaseTable, ILastAlertDateTime
    {
        #region Constants

        /// <summary>
        /// IsOfflineViolation compares ViolationID against this value.
        /// </summary>
        public const long INVALID_VIOLATION_ID = 0;

        #endregion

        #region Properties

        // Local Data
        [PrimaryKey, AutoIncrement]
        public int ViolationInternalID { get; set; }

        /// <summary>
        /// The server-side ViolationID is separate from the auto-increment local key above, so rows
        /// get a local identity even when ViolationID is still 0.
        /// </summary>
        [Indexed]
        public long ViolationID { get; set; }

        [Indexed]
        public string OfflineID { get; set; }

        public string HistoricalOfflineID { get; set; }

        public DateTime LastAlertDateTime { get; set; }

        public long TowJobStatusID { get; set; }


        public DateTime TowJobStatusTime { get; set; }

        public long TowJobLotID { get; set; }

        public string TowJobDriverNotes { get; set; }

        public DateTime? LastApprovedSignatureDateTime { get; set; }

        public string TowJobDroppedFee { get; set; }

        public string TowJobTicketNumber { get; set; }

        // Web Application Data
        public long ViolationTypeID { get; set; }

        public long PatrolJobID { get; set; }

        public long CompanyID { get; set; }

        public long CompanyLotID { get; set; }

        public long VehicleID { get; set; }

        public long SessionID { get; set; }

        public string Username { get; set; }

        public string Space { get; set; }

        public DateTime? StatusTime { get; set; }

        public string Category { get; set; }

        public string DriverNotes { get; set; }

        public string Latitude { get; set; }

        public string Longitude { get; set; }

        public string GpsTime { get; set; }

        public string VehicleYear { get; set; }

        public string VehicleColor { get; set; }

        public string VehicleMake { get; set; }

        public string VehicleModel { get; set; }

        public string Vin { get; set; }

        public string License { get; set; }

        public string LicenseState { get; set; }

        public long DisallowmentRuleID { get; set; }

        public string Status { get; set; }

        public bool WarningTagRequiredFlag { get; set; }

        public bool UserEntryFlag { get; set; }

        public bool PreapprovalRequiredFlag { get; set; }

        public bool AttendanceRequiredFlag { get; set; }

        public string GracePeriod { get; set; }

        public bool DocumentsAvailableFlag { get; set; }

        public DateTime? WarningTagTime { get; set; }

        public string PreapprovalUsername { get; set; }

        public DateTime? PreapprovalTime { get; set; }

        public DateTime? LastApprovalNoticeTime { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime? OpportunityTime { get; set; }

        public string OpportunityTimeCalculated { get; set; }

        public DateTime? CancelledTime { get; set; }

        public int TowJobID { get; set; }

        public int TowJobHostStatusID { get; set; }

        public string TowJobHostStatusDescription { get; set; }

        public string TowJobAssignedDriverNumber { get; set; }

        public string TowJobAssignedDriverName { get; set; }

        public string TowJobAssignedTruckNumber { get; set; }

        public bool IsDeleted { get; set; }

        public string LotName { get; set; }

        public string ViolationDescription { get; set; }

        public string JobStatus { get; set; }

        public string DriverUsername { get; set; }


        public string VehicleDescription { get; set; }


        public string CaseNumber { get; set; }
        public DateTime? CaseNumberTime { get; set; }



        // Address
        public string Address1 { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string Zip { get; set; }

        #endregion

        /// <summary>
        /// Returns the stored VehicleDescription, not GenerateVehicleDescription's output. The
        /// length test does no trimming, so a whitespace-only value is returned rather than the
        /// default.
        /// </summary>
        public string GetFormattedVehicleDescription(string sDefault = "No Vehicle Description")
        {
            return ((VehicleDescription != null) && (VehicleDescription.Length > 0)) ? VehicleDescription : sDefault;
        }

        public string GetFormattedDroppedFee(string sDefault = "")
        {
            // Only prefixes "$" with no number formatting, so "25" becomes "$25" and "25.00"
            // becomes "$25.00".
            return !string.IsNullOrEmpty(TowJobDroppedFee) ? "$" + TowJobDroppedFee : sDefault;
        }

        /// <summary>
        /// Both parts are trimmed, and the space and parentheses appear only when needed. "ABC123"
        /// with "TX" gives "ABC123 (TX)", the plate alone gives "ABC123", the state alone gives
        /// "(TX)", and both empty give sDefault.
        /// </summary>
        public string GetFormattedLicensePlate(string sDefault = "No License Plate")
        {
            string sResult = null;

            string sPlate = StringUtilities.ForceString(License).Trim();
            string sPlateState = StringUtilities.ForceString(LicenseState).Trim();

            if ((sPlate.Length > 0) || (sPlateState.Length > 0))
            {
                sResult = string.Format("{0}{1}{2}{3}{4}", sPlate, (sPlate.Length > 0 && sPlateState.Length > 0) ? " " : "",
                                                           (sPlateState.Length > 0) ? "(" : "", sPlateState,
                                                           (sPlateState.Length > 0) ? ")" : "");
            }
            else
            {
                sResult = sDefault;
            }

            return sResult;
        }

        public string GetFormattedAddress(string sDefault = "No Address")
        {
            string sResult = null;

            string sAddress1 = StringUtilities.ForceString(Address1).Trim();
            string sAddressCity = StringUtilities.ForceString(City).Trim();
            string sAddressState = StringUtilities.ForceString(State).Trim();
            string sAddressZip = StringUtilities.ForceString(Zip).Trim();

            // The address is built only when Address1 is present. City, state and zip alone still
            // return sDefault.
            if (sAddress1.Length > 0)
            {
                // Street and locality are split by a newline. Address1 "A1", City "C", State "S"
                // and Zip "Z" give "A1\nC, S Z", and an empty city gives "A1\nS Z".
                sResult = string.Format("{0}{1}{2}{3}{4}{5}{6}", sAddress1, (sAddress1.Length > 0) ? "\n" : "",
                                                                sAddressCity, (sAddressCity.Length > 0) ? ", " : "",
                                                                sAddressState, (sAddressState.Length > 0) ? " " : "",
                                                                sAddressZip);
            }
            else
            {
                sResult = sDefault;
            }

            return sResult;
        }

        public string GenerateVehicleDescription()
        {
            return GenerateVehicleDescription(VehicleYear, VehicleColor, VehicleMake, VehicleModel);
        }

        /// <summary>
        /// Joins the non-blank parts in year, color, make, model order with single spaces, trimming
        /// each one. Year "2010", blank color, make null and model "X" give "2010 X"; all blank
        /// gives an empty string.
        /// </summary>
        public string GenerateVehicleDescription(string sYear, string sColor, string sMake, string sModel)
        {
            StringBuilder oBuilder = new StringBuilder();

            // Build vehicle description
            string[] saVehicleDetails = { sYear, sColor, sMake, sModel };
            foreach (string sVehicleDetail in saVehicleDetails)
            {
                if ((sVehicleDetail != null) && (sVehicleDetail.Trim().Length > 0))
                {
                    // The separator goes in only after a first part exists, so the result never
                    // starts or ends with a space.
                    if (oBuilder.Length > 0)
                    {
                        oBuilder.Append(" ");
                    }
                    oBuilder.Append(sVehicleDetail.Trim());
                }
            }

            return oBuilder.ToString();
        }

        public bool IsOfflineViolation()
        {
            // A ViolationID still at 0 marks the row as offline.
            return (ViolationID == INVALID_VIOLATION_ID);
        }

        public bool IsTowable()
        {
            // Requires a non-null Status. The match is exact and case-sensitive, so "Waiting" or "
            // WAITING" return false.
            return Status.Equals("WAITING");
        }
    }
}
