using QuameFen.Shared.Core.WebServices.Common;
using System.Collections.Generic;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListLotCountsBySession
{
    /// <summary>
    /// ListLotCountsBySession answer: the violation counts of each of the session's lots.
    /// </summary>
    public class ListLotCountsBySessionResponsePayload : BaseResponsePayload
    {
        public List<LotWithWaitingCountDataObject> LotsWithWaitingCounts { get; set; }
    }
}
