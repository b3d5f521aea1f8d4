using System;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.HandleTowJobStatus
{
    /// <summary>
    /// A tow job's status and its time (UTC).
    /// </summary>
    public class TowJobStatusDataObject
    {
        public long StatusID { get; set; }

        public DateTime StatusTime { get; set; }
    }
}
