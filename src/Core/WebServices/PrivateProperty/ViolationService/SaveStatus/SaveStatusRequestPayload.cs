using QuameFen.Shared.Core.WebServices.Common;
using System;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveStatus
{
    /// <summary>
    /// SaveStatus request: the violation's new status, when the driver set it, and the notes.
    /// </summary>
    public class SaveStatusRequestPayload : BasePayload
    {
        public long violationID { get; set; }

        public long sessionID { get; set; }

        public string status { get; set; }

        public DateTime statusTime { get; set; }

        public string driverNotes { get; set; }
    }
}
