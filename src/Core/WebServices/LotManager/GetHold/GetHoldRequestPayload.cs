using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetHold
{
    /// <summary>
    /// GetHold request: the storage job whose holds are listed.
    /// </summary>
    public class GetHoldRequestPayload : BasePayload
    {
        public long SessionID { get; set; }

        public long JobID { get; set; }
    }
}
