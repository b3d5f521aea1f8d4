/*
 * Defines the SQLite row for a property, with an auto-increment local key kept apart from the
 * indexed external PropertyID. QueryProperties filters on PropertyID before sorting by Name.
 */
using SQLite;
using BririDex.Shared.Core.Database;

namespace QuameFen.Shared.Core.Database.PrivateProperty.Properties
{
	public class Property : BaseTable
	{
		// Keys
		[AutoIncrement, PrimaryKey]
		public int PropertyInternalID { get; set; }

		// Fields
		[Indexed]
		public long PropertyID { get; set; }
		public int CompanyId { get; set; }
		public string PhysicalAddressLine1 { get; set; }
		public string PhysicalAddressLine2 { get; set; }
		public string PhysicalCity { get; set; }
		public string PhysicalState { get; set; }
		public string PhysicalZip { get; set; }
		public string PhysicalPhone { get; set; }
		public double? PhysicalLatitude { get; set; }
		public double? PhysicalLongitude { get; set; }

		/// <summary>
		/// QueryProperties uses this as its sort key.
		/// </summary>
		public string Name { get; set; }

		public int BusinessUnitID { get; set; }
		public string BusinessUnitName { get; set; }
		public int CorporationID { get; set; }
		public string CorporationName { get; set; }
	}
}
