using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListLotCountsBySession
{
    /// <summary>
    /// ListLotCountsBySession request sent to the back office.
    /// </summary>
    public class ListLotCountsBySessionRequest : BaseRequest<ListLotCountsBySessionRequestPayload>
    {
    }
}
