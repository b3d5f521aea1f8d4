#region using


#endregion using

namespace QuameFen.Shared.Core.Models.PrivateProperty.Violations.OutboxMessages
{
	/// <summary>
	/// Class to hold the information necessary to process a shelved violation outbox message
	/// </summary>
	public class ViolationOutboxContext
	{
		#region constructors/destructors
		/// <summary>
		/// The outbox message carries only the violation ID; this context is what processing the
		/// shelved message needs. The base call is to object, so a new instance has ID zero until
		/// set.
		/// </summary>
		public ViolationOutboxContext()
			: base()
		{

		} /* ViolationOutboxContext */
		#endregion constructors/destructors

		#region public properties
		//---------------------------------------------------------------------
		public long ViolationID { get; set; }
		#endregion public properties
	} /* ViolationOutboxContext */
} /* QuameFen.Shared.Core.Models.PrivateProperty.Violations.OutboxMessages */
