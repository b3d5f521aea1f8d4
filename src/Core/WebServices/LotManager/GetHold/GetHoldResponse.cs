using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.GetHold
{
    /// <summary>
    /// The back office's answer to GetHold.
    /// </summary>
    public class GetHoldResponse : BaseResponse<GetHoldResponsePayload>
    {
    }
}
