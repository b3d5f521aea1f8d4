/*
 * Property bag for one lot, holding its security, garage, schedule, address and approval settings
 * and the property, business unit and corporation above it, with no logic. Counts, coordinates and
 * schedule fields are text rather than numbers. The business unit and corporation IDs are int,
 * while the other IDs are long.
 */
using System;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.Common
{
    /// <summary>
    /// A private-property lot as the back office lists it; coordinates in OTA text.
    /// </summary>
    public class LotDataObject
    {
        public long id { get; set; }

        /// <summary>
        /// Carried beside id; this class sets no rule linking the two.
        /// </summary>
        public long companyLotID { get; set; }

        public long companyID { get; set; }

        public long propertyID { get; set; }

        public int priority { get; set; }

        public string name { get; set; }

        public string acctID { get; set; }

        public bool patrolFlag { get; set; }

        public int patrolPriority { get; set; }

        public string zone { get; set; }

        public bool temporaryHoldFlag { get; set; }

        /// <summary>
        /// Both hold dates are nullable and not tied to temporaryHoldFlag here, so a set flag need
        /// not come with dates.
        /// </summary>
        public DateTime? temporaryHoldStartDate { get; set; }

        public DateTime? temporaryHoldEndDate { get; set; }

        public bool parkingGarageFlag { get; set; }

        /// <summary>
        /// The clearance is split over feet and inches, both nullable; a 7 ft 6 in garage is 7 and
        /// 6, or 90 inches in all (7 × 12 + 6).
        /// </summary>
        public int? parkingGarageHeightFeet { get; set; }

        public int? parkingGarageHeightInches { get; set; }

        public bool permitsRequiredFlag { get; set; }

        public bool lotSecurityFlag { get; set; }

        public bool camerasFlag { get; set; }

        public bool guardedFlag { get; set; }

        public bool gatedFlag { get; set; }

        public bool otherSecurityFlag { get; set; }

        public string truckEntryPreferredStreet { get; set; }

        public string customerPickupPreferredLot { get; set; }

        public string policeJurisdiction { get; set; }

        public string policeJurisdictionPhone { get; set; }

        public bool numberedSpacesFlag { get; set; }

        /// <summary>
        /// Text, not int, like numberOfVehicles, so it must be parsed before any arithmetic, and it
        /// may hold something that is not a number.
        /// </summary>
        public string numberOfSpaces { get; set; }

        public string numberOfVehicles { get; set; }

        public string notes { get; set; }

        public bool mappingAvailableFlag { get; set; }

        public string scheduleDaysOfWeek { get; set; }

        public string schedulePeriod { get; set; }

        public string physicalAddress { get; set; }

        public string physicalAddress1 { get; set; }

        public string physicalCity { get; set; }

        /// <summary>
        /// Padded to a fixed width by the back office.
        /// </summary>
        public string physicalState { get; set; }

        public string physicalZip { get; set; }

        public string physicalPhone { get; set; }

        /// <summary>
        /// Text, like physicalLongitude, so it must be parsed to a number before distance or map
        /// use.
        /// </summary>
        public string physicalLatitude { get; set; }

        public string physicalLongitude { get; set; }

        public bool corporateApprovalFlag { get; set; }

        public bool businessUnitApprovalFlag { get; set; }

        public bool propertyApprovalFlag { get; set; }

        public string propertyName { get; set; }

        public int businessUnitID { get; set; }

        public string businessUnitName { get; set; }

        public int corporationID { get; set; }

        public string corporationName { get; set; }
    }
}
