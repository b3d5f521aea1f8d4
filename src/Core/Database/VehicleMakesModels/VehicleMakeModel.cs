/*
 * Defines one make-and-model SQLite row, with both text columns indexed for the distinct-make and
 * per-make model queries.
 */
using SQLite;
using BririDex.Shared.Core.Database;

namespace QuameFen.Shared.Core.Database.VehicleMakesModels
{
	public class VehicleMakeModel : BaseTable
	{
		[AutoIncrement, PrimaryKey]
		public int VehicleMakeModelID { get; set; }

		[Indexed]
		public string Make { get; set; }

		[Indexed]
		public string Model { get; set; }

	}
}
