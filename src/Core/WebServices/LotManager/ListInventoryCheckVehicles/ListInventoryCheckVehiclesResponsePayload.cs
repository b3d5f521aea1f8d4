using System.Collections.Generic;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventoryCheckVehicles
{
    /// <summary>
    /// ListInventoryCheckVehicles answer: the error information and the vehicles recorded on the check.
    /// </summary>
    public class ListInventoryCheckVehiclesResponsePayload : BaseResponsePayload
    {
        public List<InventoryCheckVehicleDataObject> InventoryCheckVehicles { get; set; }
    }
}
