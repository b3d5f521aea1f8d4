using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListDeviceConfigBySessionAndLot
{
    /// <summary>
    /// The back office's answer to ListDeviceConfigBySessionAndLot.
    /// </summary>
    public class ListDeviceConfigBySessionAndLotResponse : BaseResponse<ListDeviceConfigBySessionAndLotResponsePayload>
    {
    }
}
