using BririDex.Shared.Core.Diagnostics;
using SQLite;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuameFen.Shared.Core.Database.Common.AppAlerts
{
    /// <summary>
    /// Local store of the logged alerts.
    /// </summary>
    public class AppAlertDataModel : RangerDataModel
    {
        protected override async Task<CreateTablesResult> CreateTables(SQLiteAsyncConnection oConn)
        {
            Logger.Trace("[AppAlertDataModel:CreateTables]");
            return await oConn.CreateTablesAsync(CreateFlags.None, typeof(AppAlert));
        }

        protected override Task<int> DropTables(SQLiteAsyncConnection oConn)
        {
            Logger.Trace("[AppAlertDataModel:DropTables]");
            return oConn.DropTableAsync<AppAlert>();
        }

        /// <summary>
        /// Stores the alert; true when it was stored.
        /// </summary>
        public Task<bool> InsertAppAlert(AppAlert oAppAlert)
        {
            return Insert(oAppAlert, null);
        }

        /// <summary>
        /// Every alert, newest first; null when the query failed.
        /// </summary>
        public Task<List<AppAlert>> QueryAppAlerts()
        {
            Logger.Trace("[AppAlertDataModel:QueryAppAlerts]");
            return Query<AppAlert, int>(null, x => x.AppAlertInternalID, false);
        }
    }
}
