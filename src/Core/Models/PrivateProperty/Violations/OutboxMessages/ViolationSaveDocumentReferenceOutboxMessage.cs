/*
 * Makes SaveDocumentReferenceRequestPayload usable as its own outbox message type. No fields or
 * methods are added, so the message holds precisely the base payload's data, and only its type
 * separates it from the other violation outbox messages.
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
	/// Violation Save Document Reference Outbox Message
	/// </summary>
	public class ViolationSaveDocumentReferenceOutboxMessage : SaveDocumentReferenceRequestPayload
	{
		#region constructors/destructors
		/// <summary>
		/// An empty body chained to the base constructor, so defaults come from
		/// SaveDocumentReferenceRequestPayload and the caller assigns the inherited fields after
		/// construction.
		/// </summary>
		public ViolationSaveDocumentReferenceOutboxMessage()
			: base()
		{

		} /* ViolationSaveDocumentReferenceOutboxMessage */
		#endregion constructors/destructors
	} /* class ViolationSaveDocumentReferenceOutboxMessage */
} /* QuameFen.Shared.Core.Models.PrivateProperty.Violations.OutboxMessages */
