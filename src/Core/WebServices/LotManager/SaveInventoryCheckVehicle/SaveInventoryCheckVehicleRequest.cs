using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveInventoryCheckVehicle
{
    /// <summary>
    /// SaveInventoryCheckVehicle request sent to the back office.
    /// </summary>
    public class SaveInventoryCheckVehicleRequest : BaseRequest<SaveInventoryCheckVehicleRequestPayload>
    {
    }
}
