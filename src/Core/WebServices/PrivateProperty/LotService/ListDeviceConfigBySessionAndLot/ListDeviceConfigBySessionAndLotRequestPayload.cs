using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListDeviceConfigBySessionAndLot
{
    /// <summary>
    /// ListDeviceConfigBySessionAndLot request: the session and the company lot it is working.
    /// </summary>
    public class ListDeviceConfigBySessionAndLotRequestPayload : BasePayload
    {
        public long SessionID { get; set; }

        public long companyLotID { get; set; }
    }
}
