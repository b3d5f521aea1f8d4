using BririDex.Shared.Core.Database;
using SQLite;
using System;

namespace QuameFen.Shared.Core.Database.Common.AppEvents
{
    /// <summary>
    /// One entry of the app's event log, kept on the device; the events screen lists them and can
    /// upload one.
    /// </summary>
    public class AppEvent : BaseTable
    {
        [PrimaryKey, AutoIncrement]
        public int AppEventInternalID { get; set; }

        public DateTime CreatedDate { get; set; }

        public AppEventCategoryType Category { get; set; }

        [Indexed]
        public AppEventPriorityType Priority { get; set; }

        public string Subject { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// The ID and creation time, e.g. "ID #12 created Tue, Mar 5 @ 2:07:09 PM".
        /// </summary>
        public string GetFormattedIdAndDateTime()
        {
            return "ID #" + AppEventInternalID + " created " + CreatedDate.ToString("ddd, MMM d @ h:mm:ss tt");
        }
    }
}
