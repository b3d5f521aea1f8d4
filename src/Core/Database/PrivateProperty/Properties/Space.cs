/*
 * Defines the SQLite row for a space in a lot; QuerySpaces finds rows by SpaceID and sorts them by
 * Name.
 */
using SQLite;
using BririDex.Shared.Core.Database;

namespace QuameFen.Shared.Core.Database.PrivateProperty.Properties
{
	public class Space : BaseTable
	{
		[AutoIncrement, PrimaryKey]
		public int SpaceInternalID { get; set; }

		////////////////////////////////////////////////////////////
		// Data
		////////////////////////////////////////////////////////////
		[Indexed]
		public long SpaceID { get; set; }

		/// <summary>
		/// Indexed link to a lot's LotID.
		/// </summary>
		[Indexed]
		public long LotID { get; set; }

		public string Name { get; set; }

		public double Latitude { get; set; }

		public double Longitude { get; set; }
	}
}
