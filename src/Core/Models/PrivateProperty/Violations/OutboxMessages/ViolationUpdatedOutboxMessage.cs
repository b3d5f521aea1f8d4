/*
 * Declares the violation-updated outbox message as a GetViolationByIDRequestPayload with no
 * members of its own. The message therefore carries only the fields of that get-by-ID request
 * payload, and its class keeps it apart from the other violation outbox messages.
 */
#region using


using TinyIoC;
using BririDex.Shared.Core.LocalStorage;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.CloudStorage.Core.Security;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Database.PrivateProperty;
using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.General.GetCloudEndpointsService;
using QuameFen.Shared.Core.WebServices.General.SaveDeviceLog;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.GetViolationByID;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.HandleTowJobStatus;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Save;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveDocumentReference;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveStatus;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Update;
using QuameFen.Shared.Core.WebServices.Common;

#endregion using

namespace QuameFen.Shared.Core.Models.PrivateProperty.Violations.OutboxMessages
{
	/// <summary>
	/// Violation Updated Outbox Message
	/// </summary>
	public class ViolationUpdatedOutboxMessage : GetViolationByIDRequestPayload
	{
		#region constructors/destructors
		/// <summary>
		/// Runs only the base constructor, so initial values are those
		/// GetViolationByIDRequestPayload sets and the caller assigns the inherited fields.
		/// </summary>
		public ViolationUpdatedOutboxMessage()
			: base()
		{

		} /* ViolationUpdatedOutboxMessage */
		#endregion constructors/destructors
	} /* class ViolationUpdatedOutboxMessage */
} /* QuameFen.Shared.Core.Models.PrivateProperty.Violations.OutboxMessages */
