using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.Discharge
{
    /// <summary>
    /// Discharge request: the storage job to release from the lot and the comment to record.
    /// </summary>
    public class DischargeRequestPayload : BasePayload
    {
        public long SessionID { get; set; }

        public long JobID { get; set; }

        public string Comments { get; set; }
    }
}
