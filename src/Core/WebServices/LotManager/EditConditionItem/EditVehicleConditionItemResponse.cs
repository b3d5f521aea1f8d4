using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.EditConditionItem
{
    /// <summary>
    /// The back office's answer to EditVehicleConditionItem.
    /// </summary>
    public class EditVehicleConditionItemResponse : BaseResponse<EditVehicleConditionItemResponsePayload>
    {
    }
}
