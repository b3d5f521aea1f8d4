using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetHold
{
    /// <summary>
    /// GetHold web service, posted to LotManager/GetHold.
    /// </summary>
    public class GetHoldService : BaseService<GetHoldRequest>
    {
        public GetHoldService(GetHoldRequest oRequest) : base(oRequest)
        {
        }
    }
}
