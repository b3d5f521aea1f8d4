using BririDex.Shared.Core.Database.Outbox;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.Database.Common;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuameFen.Shared.Core.Database.Outbox
{
    /// <summary>
    /// Local store of the outbox: the queued messages, oldest first.
    /// </summary>
    public class OutboxDataModel : RangerDataModel
    {
        protected override async Task<CreateTablesResult> CreateTables(SQLiteAsyncConnection oConn)
        {
            Logger.Trace("[OutboxDataModel:CreateTables]");
            return await oConn.CreateTablesAsync(CreateFlags.None, typeof(OutboxMessage));
        }

        protected override Task<int> DropTables(SQLiteAsyncConnection oConn)
        {
            Logger.Trace("[OutboxDataModel:DropTables]");
            return oConn.DropTableAsync<OutboxMessage>();
        }

        /// <summary>
        /// Queues the message at the end; true when it was stored.
        /// </summary>
        public Task<bool> InsertMessage(OutboxMessage oMessage)
        {
            Logger.Trace("[OutboxDataModel:InsertMessage] MessageTypeName=" + oMessage.MessageTypeName);
            return Insert(oMessage, null);
        }

        /// <summary>
        /// The queued messages in the order they were queued; null when the query failed.
        /// </summary>
        public Task<List<OutboxMessage>> QueryMessages()
        {
            return Query<OutboxMessage, int>(null, x => x.OutboxMessageInternalID);
        }

        /// <summary>
        /// Removes the message from the queue; true when it was there.
        /// </summary>
        public Task<bool> DeleteMessage(OutboxMessage oMessage)
        {
            int iID = oMessage.OutboxMessageInternalID;
            Logger.Trace("[OutboxDataModel:DeleteMessage] iID=" + iID);
            return Delete<OutboxMessage>(x => x.OutboxMessageInternalID == iID);
        }
    }
}
