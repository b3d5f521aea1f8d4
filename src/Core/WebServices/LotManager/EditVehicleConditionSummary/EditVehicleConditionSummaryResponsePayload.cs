using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.EditVehicleConditionSummary
{
    /// <summary>
    /// EditVehicleConditionSummary answer: the error information.
    /// </summary>
    public class EditVehicleConditionSummaryResponsePayload : BaseResponsePayload
    {
    }
}
