/*
 * Adds no members to SaveFromSessionRequestPayload, so it carries that payload under its own type
 * name.
 */
using QuameFen.Shared.Core.Web;
using QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.SaveFromSession;

namespace QuameFen.Shared.Core.Models.PrivateProperty.Patrols.OutboxMessages
{
    public class PatrolAssignmentRequestOutboxMessage : SaveFromSessionRequestPayload
    {
    } // PatrolAssignmentRequestOutboxMessage
}
