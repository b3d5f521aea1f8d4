using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.EditVehicleConditionSummary
{
    /// <summary>
    /// The back office's answer to EditVehicleConditionSummary.
    /// </summary>
    public class EditVehicleConditionSummaryResponse : BaseResponse<EditVehicleConditionSummaryResponsePayload>
    {
    }
}
