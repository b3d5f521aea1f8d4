using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetHold
{
    /// <summary>
    /// GetHold request sent to the back office.
    /// </summary>
    public class GetHoldRequest : BaseRequest<GetHoldRequestPayload>
    {
    }
}
