/*
 * Pairs ListDeviceConfigBySessionAndLotRequest with BaseService. The class only forwards the
 * request through its constructor and adds no members, so everything else is inherited.
 */
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListDeviceConfigBySessionAndLot
{
    /// <summary>
    /// ListDeviceConfigBySessionAndLot web service, posted to PrivateProperty/LotService/ListDeviceConfigBySessionAndLot.
    /// </summary>
    public class ListDeviceConfigBySessionAndLotService : BaseService<ListDeviceConfigBySessionAndLotRequest>
    {
        public ListDeviceConfigBySessionAndLotService(ListDeviceConfigBySessionAndLotRequest oRequest) : base(oRequest)
        {
        }
    }
}
