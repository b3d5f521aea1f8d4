using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListLotsAndPropertiesBySession
{
    /// <summary>
    /// ListLotsAndPropertiesBySession request: the session whose properties and lots are listed.
    /// </summary>
    public class ListLotsAndPropertiesBySessionRequestPayload : BasePayload
    {
        public long SessionID { get; set; }
    }
}
