using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListLotsAndPropertiesBySession
{
    /// <summary>
    /// ListLotsAndPropertiesBySession request sent to the back office.
    /// </summary>
    public class ListLotsAndPropertiesBySessionRequest : BaseRequest<ListLotsAndPropertiesBySessionRequestPayload>
    {
    }
}
