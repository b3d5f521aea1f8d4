using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.EditVehicleConditionSummary
{
    /// <summary>
    /// EditVehicleConditionSummary request sent to the back office.
    /// </summary>
    public class EditVehicleConditionSummaryRequest : BaseRequest<EditVehicleConditionSummaryRequestPayload>
    {
    }
}
