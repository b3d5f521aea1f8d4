/*
 * Extends the patrol outbox context with a status string alongside the job ID.
 */
namespace QuameFen.Shared.Core.Models.PrivateProperty.Patrols.OutboxMessages
{
    public class PatrolStatusUpdateOutboxContext : PatrolOutboxContext
    {
        /* Properties */
        public string Status { get; set; }
    } // PatrolStatusUpdateOutboxContext
}
