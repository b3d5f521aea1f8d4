using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.Discharge
{
    /// <summary>
    /// Discharge request sent to the back office.
    /// </summary>
    public class DischargeRequest : BaseRequest<DischargeRequestPayload>
    {
    }
}
