using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.EditConditionItem
{
    /// <summary>
    /// EditVehicleConditionItem request sent to the back office.
    /// </summary>
    public class EditVehicleConditionItemRequest : BaseRequest<EditVehicleConditionItemRequestPayload>
    {
    }
}
