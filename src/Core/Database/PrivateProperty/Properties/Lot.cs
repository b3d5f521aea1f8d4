/*
 * Defines the SQLite row for a parking lot: an auto-increment local key and indexed external IDs,
 * plus descriptive, address, approval and copied property fields, with summary counts stored
 * alongside. PropertyDataModel creates this table and fills it through a caller-supplied
 * converter. It updates the three summary fields by CompanyLotID and looks lots up by CompanyLotID
 * or LotID. GetFormattedParkingGarageHeight turns the garage flag and the nullable height parts
 * into display text.
 */
using System;
using System.Text;
using SQLite;
using BririDex.Shared.Core.Database;
using QuameFen.Shared.Core.Database.PrivateProperty.Common;

namespace QuameFen.Shared.Core.Database.PrivateProperty.Properties
{
	public class Lot : BaseTable,
		ICompanyLotID
	{

		////////////////////////////////////////////////
		// Keys
		////////////////////////////////////////////////
		[PrimaryKey, AutoIncrement]
		public int LotInternalID { get; set; }

		/// <summary>
		/// The lookup key for QueryLot and UpdateSummaryCountForLot; QueryLot returns only the
		/// first matching row.
		/// </summary>
		[Indexed]
		public long CompanyLotID { get; set; }

		/// <summary>
		/// QueryLots and QueryLotByLotID filter on this column, and it shares its name with
		/// Space.LotID.
		/// </summary>
		[Indexed]
		public long LotID { get; set; }

		[Indexed]
		public long PropertyID { get; set; }

		////////////////////////////////////////////////
		// Lot Information
		////////////////////////////////////////////////
		public long CompanyID { get; set; }

		public int Priority { get; set; }

		public string Name { get; set; }

		public string AccountID { get; set; }

		public bool PatrolFlag { get; set; }

		public int PatrolPriority { get; set; }

		public string Zone { get; set; }

		public bool TemporaryHoldFlag { get; set; }

		/* Allow Nullable DateTime per https://developer.xamarin.com/releases/ios/xamarin.ios_8/xamarin.ios_8.2/#DateTime_Format */
		public DateTime? TemporaryHoldStartDate { get; set; }

		public DateTime? TemporaryHoldEndDate { get; set; }

		public bool ParkingGarageFlag { get; set; }

		/// <summary>
		/// When the flag is set and feet is null, the formatted height is "Unknown" whatever the
		/// inches; a null inches value only drops the inches part.
		/// </summary>
		public int? ParkingGarageHeightFeet { get; set; }

		public int? ParkingGarageHeightInches { get; set; }

		public bool PermitsRequiredFlag { get; set; }

		public bool LotSecurityFlag { get; set; }

		public bool CamerasFlag { get; set; }

		public bool GuardedFlag { get; set; }

		public bool GatedFlag { get; set; }

		public bool OtherSecurityFlag { get; set; }

		public string TruckEntryPreferredStreet { get; set; }

		public string CustomerPickupPreferredLot { get; set; }

		public string PoliceJurisdiction { get; set; }

		public string PoliceJurisdictionPhone { get; set; }

		public bool NumberedSpacesFlag { get; set; }

		/// <summary>
		/// Kept as text, so nothing here checks or adds these counts as numbers.
		/// </summary>
		public string NumberOfSpaces { get; set; }

		public string NumberOfVehicles { get; set; }

		public string Notes { get; set; }

		public bool MappingAvailableFlag { get; set; }

		public string ScheduleDaysOfWeek { get; set; }

		public string SchedulePeriod { get; set; }

		////////////////////////////////////////////////
		// Address Information
		////////////////////////////////////////////////
		public string PhysicalAddress { get; set; }

		public string PhysicalAddress1 { get; set; }

		public string PhysicalCity { get; set; }

		public string PhysicalState { get; set; }

		public string PhysicalZip { get; set; }

		public string PhysicalPhone { get; set; }

		public double? PhysicalLatitude { get; set; }

		public double? PhysicalLongitude { get; set; }

		////////////////////////////////////////////////
		// Lot Approval Information
		////////////////////////////////////////////////
		public bool CorporateApprovalFlag { get; set; }

		public bool BusinessUnitApprovalFlag { get; set; }

		public bool PropertyApprovalFlag { get; set; }

		////////////////////////////////////////////////
		// Property Information
		////////////////////////////////////////////////
		public string PropertyName { get; set; }

		public int BusinessUnitID { get; set; }

		public string BusinessUnitName { get; set; }

		public int CorporationID { get; set; }

		public string CorporationName { get; set; }

		////////////////////////////////////////////////
		// Summary Count 
		// This data is not from the Lot Query
		////////////////////////////////////////////////
		public long SummaryCountWaiting { get; set; }

		public long SummaryCountViolation { get; set; }

		/// <summary>
		/// UpdateSummaryCountForLot sets this together with the two counts. It is not nullable, so
		/// a newly built Lot holds default(DateTime) until then.
		/// </summary>
		public DateTime SummaryCountTimestamp { get; set; }

		/// <summary>
		/// Gets the formatted parking garage height.
		/// </summary>
		/// <returns>The formatted parking garage height.</returns>
		public string GetFormattedParkingGarageHeight ()
		{
			// Example: flag true, 6 feet and 1 inch gives "6 feet, 1 inch". Flag false gives
			// "None" whatever the heights, and flag true with no feet gives "Unknown".
			var sbResult = new StringBuilder ();
			
			if (ParkingGarageFlag) {
				// flag is true
				if (ParkingGarageHeightFeet != null) {
					// height is present
					sbResult.Append (ParkingGarageHeightFeet).Append (" ");
					// Only exactly 1 takes the singular, so 0 gives "0 feet".
					if (ParkingGarageHeightFeet != 1) {
						sbResult.Append ("feet");
					} else {
						sbResult.Append ("foot");
					}
					
					// Inches are appended only after a known feet value.
					if (ParkingGarageHeightInches != null) {
						// display inches
						sbResult.Append (", ").Append (ParkingGarageHeightInches).Append (" ");
						if (ParkingGarageHeightInches != 1) {
							sbResult.Append ("inches");
						} else {
							sbResult.Append ("inch");
						}
					}
				} else {
					// height is absent
					sbResult.Append ("Unknown");
				}
			} else {
				// flag is false
				sbResult.Append ("None");
			}
			
			return sbResult.ToString ();
		}
	}
}
