using BririDex.Shared.Core.Database;
using SQLite;
using System;

namespace QuameFen.Shared.Core.Database.Common.AppAlerts
{
    /// <summary>
    /// An alert of a logged kind that was shown to the driver, kept for the alerts screen.
    /// </summary>
    public class AppAlert : BaseTable
    {
        [PrimaryKey, AutoIncrement]
        public int AppAlertInternalID { get; set; }

        public DateTime CreatedDate { get; set; }

        public string Title { get; set; }

        public string Message { get; set; }
    }
}
