using SQLite;

namespace BririDex.Shared.Core.Database.Outbox
{
    /// <summary>
    /// One queued outbox message: the full type name of the message, and the message and its
    /// context as JSON. Messages are sent in the order of their ID, i.e. as they were queued.
    /// </summary>
    public class OutboxMessage : BaseTable
    {
        [PrimaryKey, AutoIncrement]
        public int OutboxMessageInternalID { get; set; }

        /// <summary>
        /// The message's type, e.g. ...Violations.OutboxMessages.ViolationCreatedOutboxMessage; the
        /// outbox picks the sender by its namespace.
        /// </summary>
        public string MessageTypeName { get; set; }

        public string MessageJson { get; set; }

        public string ContextJson { get; set; }
    }
}
