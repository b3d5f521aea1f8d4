/*
 * Wraps UpdateRequestPayload as a separate outbox message type with no members of its own. An
 * instance holds just the update request's fields, while the class itself distinguishes it from
 * the created, status, document-reference and tow-job messages.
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
	/// Violation Detail Update Outbox Message
	/// </summary>
	public class ViolationDetailUpdateOutboxMessage : UpdateRequestPayload
	{
		#region constructors/destructors
		/// <summary>
		/// Does nothing beyond running the base constructor, so initial values come from
		/// UpdateRequestPayload and the caller sets the inherited fields afterwards.
		/// </summary>
		public ViolationDetailUpdateOutboxMessage()
			: base()
		{

		} /* ViolationDetailUpdateOutboxMessage */
		#endregion constructors/destructors
	} /* class ViolationDetailUpdateOutboxMessage */
} /* QuameFen.Shared.Core.Models.PrivateProperty.Violations.OutboxMessages */
