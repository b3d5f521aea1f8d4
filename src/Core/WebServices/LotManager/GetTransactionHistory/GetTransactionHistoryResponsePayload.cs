using System.Collections.Generic;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetTransactionHistory
{
    /// <summary>
    /// GetTransactionHistory answer: the error information and Items.
    /// </summary>
    public class GetTransactionHistoryResponsePayload : BaseResponsePayload
    {
        public List<HistoryDataObject> Items { get; set; }
    }
}
