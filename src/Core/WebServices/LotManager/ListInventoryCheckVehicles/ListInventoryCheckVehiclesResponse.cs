using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventoryCheckVehicles
{
    /// <summary>
    /// The back office's answer to ListInventoryCheckVehicles.
    /// </summary>
    public class ListInventoryCheckVehiclesResponse : BaseResponse<ListInventoryCheckVehiclesResponsePayload>
    {
    }
}
