using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveInventoryCheckVehicle
{
    /// <summary>
    /// SaveInventoryCheckVehicle answer: the error information only.
    /// </summary>
    public class SaveInventoryCheckVehicleResponsePayload : BaseResponsePayload
    {
    }
}
