/*
 * Adds no behavior of its own: the constructor hands the request to
 * BaseService<EditVehicleConditionItemRequest>, and everything else comes from that base.
 */
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.EditConditionItem
{
    /// <summary>
    /// EditVehicleConditionItem web service, posted to LotManager/EditConditionItem.
    /// </summary>
    public class EditVehicleConditionItemService : BaseService<EditVehicleConditionItemRequest>
    {
        public EditVehicleConditionItemService(EditVehicleConditionItemRequest oRequest) : base(oRequest)
        {
        }
    }
}
