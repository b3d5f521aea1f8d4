using QuameFen.Shared.Core.WebServices.Common;
using System;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.SaveStatus
{
    /// <summary>
    /// SaveStatus request: the patrol job's new status (e.g. "@ARRIVED", "@DEPARTED") and when the
    /// session's driver reached it.
    /// </summary>
    public class SaveStatusRequestPayload : BasePayload
    {
        public long patrolJobID { get; set; }

        public long sessionID { get; set; }

        public string status { get; set; }

        public DateTime statusTime { get; set; }
    }
}
