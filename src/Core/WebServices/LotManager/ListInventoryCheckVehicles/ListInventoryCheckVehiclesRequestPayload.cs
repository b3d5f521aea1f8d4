using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventoryCheckVehicles
{
    /// <summary>
    /// ListInventoryCheckVehicles request: the inventory check whose vehicles are listed.
    /// </summary>
    public class ListInventoryCheckVehiclesRequestPayload : BasePayload
    {
        public long SessionID { get; set; }

        public long InventoryCheckID { get; set; }
    }
}
