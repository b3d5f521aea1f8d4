using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListDeviceConfigBySessionAndLot
{
    /// <summary>
    /// ListDeviceConfigBySessionAndLot request sent to the back office.
    /// </summary>
    public class ListDeviceConfigBySessionAndLotRequest : BaseRequest<ListDeviceConfigBySessionAndLotRequestPayload>
    {
    }
}
