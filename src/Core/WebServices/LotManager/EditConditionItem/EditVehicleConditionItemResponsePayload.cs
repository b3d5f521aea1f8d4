using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.EditConditionItem
{
    /// <summary>
    /// EditVehicleConditionItem answer: the error information.
    /// </summary>
    public class EditVehicleConditionItemResponsePayload : BaseResponsePayload
    {
    }
}
