using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetTransactionHistory
{
    /// <summary>
    /// GetTransactionHistory request sent to the back office.
    /// </summary>
    public class GetTransactionHistoryRequest : BaseRequest<GetTransactionHistoryRequestPayload>
    {
    }
}
