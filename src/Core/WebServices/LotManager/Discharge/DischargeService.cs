using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.Discharge
{
    /// <summary>
    /// Discharge web service, posted to LotManager/Discharge.
    /// </summary>
    public class DischargeService : BaseService<DischargeRequest>
    {
        public DischargeService(DischargeRequest oRequest) : base(oRequest)
        {
        }
    }
}
