/*
 * Adds no members to GetByIDRequestPayload, so it carries that payload under its own type name.
 */
using QuameFen.Shared.Core.Web;
using QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.GetByID;

namespace QuameFen.Shared.Core.Models.PrivateProperty.Patrols.OutboxMessages
{
    public class PatrolUpdatedOutboxMessage : GetByIDRequestPayload
    {
    } // PatrolUpdatedOutboxMessage
}
