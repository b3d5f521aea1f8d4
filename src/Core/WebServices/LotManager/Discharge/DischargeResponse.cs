using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.Discharge
{
    /// <summary>
    /// The back office's answer to Discharge.
    /// </summary>
    public class DischargeResponse : BaseResponse<DischargeResponsePayload>
    {
    }
}
