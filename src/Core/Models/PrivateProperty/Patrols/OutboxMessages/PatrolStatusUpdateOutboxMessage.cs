/*
 * Adds no members to SaveStatusRequestPayload, so it carries that payload under its own type name.
 */
using QuameFen.Shared.Core.Web;
using QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.SaveStatus;

namespace QuameFen.Shared.Core.Models.PrivateProperty.Patrols.OutboxMessages
{
    public class PatrolStatusUpdateOutboxMessage : SaveStatusRequestPayload
    {
    } // PatrolStatusUpdateOutboxMessage
}
