/*
 * Simple lot type holding an ID and a description, built empty or copied from a LotDataObject, and
 * rendered by ToString through StringUtilities.GetProperties.
 */
using QuameFen.Shared.Core.WebServices.General.AppSessionService.GetConfiguration;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.Models.Types
{
	public class Lot
	{
		#region public properties
		public long ID { get; set; }
		public string Description { get; set; }
		#endregion public properties

		#region constructors
		//---------------------------------------------------------------------
		public Lot()
		{
			this.ID = -1;
			this.Description = "";
		}
		public Lot (LotDataObject oLot)
		{
			// With null input nothing is assigned, leaving the type defaults of ID 0 and
			// Description null rather than the -1 and empty string of the parameterless
			// constructor.
			if (oLot != null)
			{
				this.ID = oLot.ID;
				this.Description = oLot.Description;
			}
		}
		#endregion constructors

		#region public functions
		//---------------------------------------------------------------------
		public override string ToString()
		{
			return StringUtilities.GetProperties (this);
		} /* ToString() */
		#endregion public functions
	} /* class Lot */
} /* namespace QuameFen.Shared.Core.Models.Types */
