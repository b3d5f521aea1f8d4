/*
 * Defines the status-update outbox message as SaveStatusRequestPayload under a new type. Nothing
 * is added, so the message carries exactly the save-status request's fields and is told apart from
 * the other violation outbox messages only by its class.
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
	/// Violation Status Update Outbox Message
	/// </summary>
	public class ViolationStatusUpdateOutboxMessage : SaveStatusRequestPayload
	{
		#region constructors/destructors
		/// <summary>
		/// Only calls the base constructor; every field value is inherited from
		/// SaveStatusRequestPayload's defaults until the caller sets it.
		/// </summary>
		public ViolationStatusUpdateOutboxMessage()
			: base()
		{

		} /* ViolationStatusUpdateOutboxMessage */
		#endregion constructors/destructors
	} /* class ViolationStatusUpdateOutboxMessage */
} /* QuameFen.Shared.Core.Models.PrivateProperty.Violations.OutboxMessages */
