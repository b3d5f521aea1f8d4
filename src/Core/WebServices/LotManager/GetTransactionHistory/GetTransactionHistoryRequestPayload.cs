using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetTransactionHistory
{
    /// <summary>
    /// GetTransactionHistory request: the storage job whose history is listed.
    /// </summary>
    public class GetTransactionHistoryRequestPayload : BasePayload
    {
        public long SessionID { get; set; }

        public long JobID { get; set; }
    }
}
