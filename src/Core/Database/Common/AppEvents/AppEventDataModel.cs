using BririDex.Shared.Core.Diagnostics;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuameFen.Shared.Core.Database.Common.AppEvents
{
    /// <summary>
    /// Local store of the app's event log.
    /// </summary>
    public class AppEventDataModel : RangerDataModel
    {
        protected override async Task<CreateTablesResult> CreateTables(SQLiteAsyncConnection oConn)
        {
            Logger.Trace("[AppEventDataModel:CreateTables]");
            return await oConn.CreateTablesAsync(CreateFlags.None, typeof(AppEvent));
        }

        protected override Task<int> DropTables(SQLiteAsyncConnection oConn)
        {
            Logger.Trace("[AppEventDataModel:DropTables]");
            return oConn.DropTableAsync<AppEvent>();
        }

        /// <summary>
        /// Stores the event; true when it was stored.
        /// </summary>
        public Task<bool> InsertAppEvent(AppEvent oAppEvent)
        {
            return Insert(oAppEvent, null);
        }

        /// <summary>
        /// The events of at least the priority, newest first; null when the query failed.
        /// </summary>
        public Task<List<AppEvent>> QueryAppEvents(AppEventPriorityType eMinimumPriority)
        {
            Logger.Trace("[AppEventDataModel:QueryAppEvents] eMinimumPriority=" + eMinimumPriority);
            return Query<AppEvent, int>(x => x.Priority >= eMinimumPriority, x => x.AppEventInternalID, false);
        }
    }
}
