using BririDex.Shared.Core.Models;

namespace BririDex.Shared.Core.Database.Outbox
{
    /// <summary>
    /// The outcome of sending one outbox message: whether it was sent (and may leave the queue),
    /// and the metadata of the web-service call that sent it.
    /// </summary>
    public class OutboxResult
    {
        public OutboxResult(bool bSent, TransactionMetaData oMetaData)
        {
            Sent = bSent;
            MetaData = oMetaData;
        }

        public bool Sent { get; }

        public TransactionMetaData MetaData { get; }
    }
}
