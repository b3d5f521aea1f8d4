using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.Discharge
{
    /// <summary>
    /// Discharge answer: the error information only.
    /// </summary>
    public class DischargeResponsePayload : BaseResponsePayload
    {
    }
}
