/*
 * Adds no behavior of its own: the constructor hands the request to
 * BaseService<GetTransactionHistoryRequest>, which supplies the rest.
 */
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetTransactionHistory
{
    /// <summary>
    /// GetTransactionHistory web service, posted to LotManager/GetTransactionHistory.
    /// </summary>
    public class GetTransactionHistoryService : BaseService<GetTransactionHistoryRequest>
    {
        public GetTransactionHistoryService(GetTransactionHistoryRequest oRequest) : base(oRequest)
        {
        }
    }
}
