/*
 * Couples SaveInventoryCheckVehicleRequest with BaseService. Its only member is a constructor that
 * hands the request to the base, so all behaviour lives there.
 */
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveInventoryCheckVehicle
{
    /// <summary>
    /// SaveInventoryCheckVehicle web service, posted to LotManager/SaveInventoryCheckVehicle.
    /// </summary>
    public class SaveInventoryCheckVehicleService : BaseService<SaveInventoryCheckVehicleRequest>
    {
        public SaveInventoryCheckVehicleService(SaveInventoryCheckVehicleRequest oRequest) : base(oRequest)
        {
        }
    }
}
