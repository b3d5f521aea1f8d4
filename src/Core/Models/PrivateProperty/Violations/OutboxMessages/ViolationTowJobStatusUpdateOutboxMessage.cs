/*
 * Turns HandleTowJobStatusRequestPayload into a distinct outbox message type without adding
 * members. An instance carries the tow-job status request's fields unchanged, and its class is
 * what separates it from the created, update, status and document-reference messages.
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
	/// Violation Tow Job Status Update Outbox Message
	/// </summary>
	public class ViolationTowJobStatusUpdateOutboxMessage : HandleTowJobStatusRequestPayload
	{
		#region constructors/destructors
		/// <summary>
		/// Chains straight to the base constructor with an empty body, so
		/// HandleTowJobStatusRequestPayload supplies the defaults and the caller fills the request
		/// fields.
		/// </summary>
		public ViolationTowJobStatusUpdateOutboxMessage()
			: base()
		{

		} /* ViolationTowJobStatusUpdateOutboxMessage */
		#endregion constructors/destructors
	} /* class ViolationTowJobStatusUpdateOutboxMessage */
} /* QuameFen.Shared.Core.Models.PrivateProperty.Violations.OutboxMessages */
