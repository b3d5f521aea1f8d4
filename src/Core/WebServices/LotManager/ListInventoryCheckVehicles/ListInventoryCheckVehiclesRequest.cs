using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventoryCheckVehicles
{
    /// <summary>
    /// ListInventoryCheckVehicles request sent to the back office.
    /// </summary>
    public class ListInventoryCheckVehiclesRequest : BaseRequest<ListInventoryCheckVehiclesRequestPayload>
    {
    }
}
