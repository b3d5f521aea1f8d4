using System.Collections.Generic;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetHold
{
    /// <summary>
    /// GetHold answer: the error information and Items.
    /// </summary>
    public class GetHoldResponsePayload : BaseResponsePayload
    {
        public List<HoldDataObject> Items { get; set; }
    }
}
