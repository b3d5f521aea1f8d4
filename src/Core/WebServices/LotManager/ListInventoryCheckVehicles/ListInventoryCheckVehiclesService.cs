/*
 * Ties ListInventoryCheckVehiclesRequest to BaseService. The class adds no members, and its
 * constructor only passes the request on, so all behaviour comes from the base class.
 */
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventoryCheckVehicles
{
    /// <summary>
    /// ListInventoryCheckVehicles web service, posted to LotManager/ListInventoryCheckVehicles.
    /// </summary>
    public class ListInventoryCheckVehiclesService : BaseService<ListInventoryCheckVehiclesRequest>
    {
        public ListInventoryCheckVehiclesService(ListInventoryCheckVehiclesRequest oRequest) : base(oRequest)
        {
        }
    }
}
