using System.Threading.Tasks;

namespace BririDex.Shared.Core.Database.Outbox
{
    /// <summary>
    /// A model that sends the outbox messages of its own types to the back office.
    /// </summary>
    public interface IOutboxSender
    {
        /// <summary>
        /// Sends the message; true when it was sent and can leave the queue, false to keep it for
        /// a later retry.
        /// </summary>
        Task<bool> SendMessage(OutboxMessage oOutboxMessage);
    }
}
