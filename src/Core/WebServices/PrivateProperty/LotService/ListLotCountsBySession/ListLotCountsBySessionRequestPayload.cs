using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListLotCountsBySession
{
    /// <summary>
    /// ListLotCountsBySession request: the session whose lots are counted.
    /// </summary>
    public class ListLotCountsBySessionRequestPayload : BasePayload
    {
        public long SessionID { get; set; }
    }
}
