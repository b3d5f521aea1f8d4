using QuameFen.Shared.Core.WebServices.Common;
using System;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.HandleTowJobStatus
{
    /// <summary>
    /// HandleTowJobStatus request: the new status of the violation's tow job, with the dropped fee
    /// (status 1005), the ticket number (1006) or the new lot (1018).
    /// </summary>
    public class HandleTowJobStatusRequestPayload : BasePayload
    {
        public long violationID { get; set; }

        public long sessionID { get; set; }

        public long towJobStatusID { get; set; }

        public DateTime towJobStatusTime { get; set; }

        public string towJobDroppedFee { get; set; }

        public long? towJobLotID { get; set; }

        public string towJobTicketNumber { get; set; }

        public string DriverNotes { get; set; }
    }
}
