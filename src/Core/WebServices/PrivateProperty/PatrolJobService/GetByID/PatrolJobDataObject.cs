/*
 * Property bag for one patrol job, covering its lot and property, account, assignment, lot details
 * and status, with no logic. Many lot details share names with LotDataObject's fields, in
 * PascalCase. Optional times are DateTime?, while StatusTime is a plain DateTime.
 */
using System;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.GetByID
{
    /// <summary>
    /// A patrol job as the back office sends it: the lot to patrol, who it is assigned to and its
    /// status. Named like the device's Patrol row; coordinates are OTA text, times UTC.
    /// </summary>
    public class PatrolJobDataObject
    {
        public long PatrolJobID { get; set; }

        /// <summary>
        /// Both CompanyLotID and LotID are carried; this class sets no rule linking them.
        /// </summary>
        public long CompanyLotID { get; set; }

        public long LotID { get; set; }

        public string LotName { get; set; }

        public string PropertyName { get; set; }

        public string JobDescription { get; set; }

        public string Notes { get; set; }

        public string LotNotes { get; set; }

        public string AccountCode { get; set; }

        public string AccountName { get; set; }

        public string AcctID { get; set; }

        public long AssignedSessionID { get; set; }

        public string AssignedUsername { get; set; }

        /// <summary>
        /// A text separate from Status; the two are not kept in step here.
        /// </summary>
        public string AssignmentStatus { get; set; }

        public long CompanyID { get; set; }

        public DateTime? CreateTime { get; set; }

        public string CustomerPickupPreferredLot { get; set; }

        public string TruckEntryPreferredStreet { get; set; }

        public string PoliceJurisdiction { get; set; }

        public string PoliceJurisdictionPhone { get; set; }

        public string Reason { get; set; }

        public string Username { get; set; }

        public string Zone { get; set; }

        public bool IsDeleted { get; set; }

        public bool LotSecurityFlag { get; set; }

        public bool MappingAvailableFlag { get; set; }

        public bool NumberedSpacesFlag { get; set; }

        public bool ParkingGarageFlag { get; set; }

        public bool PatrolFlag { get; set; }

        public bool PermitsRequiredFlag { get; set; }

        /// <summary>
        /// Counts are text, as in LotDataObject, so parse them before any arithmetic.
        /// </summary>
        public string NumberOfSpaces { get; set; }

        public string NumberOfVehicles { get; set; }

        /// <summary>
        /// The clearance is given in feet plus inches, each nullable; 8 and 3 give 99 inches (8 ×
        /// 12 + 3).
        /// </summary>
        public int? ParkingGarageHeightFeet { get; set; }

        public int? ParkingGarageHeightInches { get; set; }

        public int PatrolPriority { get; set; }

        public string PhysicalAddress { get; set; }

        public string PhysicalAddress1 { get; set; }

        public string PhysicalCity { get; set; }

        public string PhysicalState { get; set; }

        public string PhysicalZip { get; set; }

        public string PhysicalPhone { get; set; }

        public string PhysicalLatitude { get; set; }

        public string PhysicalLongitude { get; set; }

        public DateTime? ScheduledDate { get; set; }

        public string Status { get; set; }

        /// <summary>
        /// Not nullable, so an unset value is DateTime.MinValue, unlike CreateTime and
        /// ScheduledDate, which are null when unset.
        /// </summary>
        public DateTime StatusTime { get; set; }
    }
}
