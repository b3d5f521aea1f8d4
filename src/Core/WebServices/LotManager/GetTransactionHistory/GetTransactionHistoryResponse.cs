using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetTransactionHistory
{
    /// <summary>
    /// The back office's answer to GetTransactionHistory.
    /// </summary>
    public class GetTransactionHistoryResponse : BaseResponse<GetTransactionHistoryResponsePayload>
    {
    }
}
