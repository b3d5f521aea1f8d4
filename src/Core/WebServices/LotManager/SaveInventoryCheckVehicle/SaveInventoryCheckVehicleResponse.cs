using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveInventoryCheckVehicle
{
    /// <summary>
    /// The back office's answer to SaveInventoryCheckVehicle.
    /// </summary>
    public class SaveInventoryCheckVehicleResponse : BaseResponse<SaveInventoryCheckVehicleResponsePayload>
    {
    }
}
