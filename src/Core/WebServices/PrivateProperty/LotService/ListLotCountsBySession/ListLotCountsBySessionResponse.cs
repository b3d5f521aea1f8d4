using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListLotCountsBySession
{
    /// <summary>
    /// The back office's answer to ListLotCountsBySession.
    /// </summary>
    public class ListLotCountsBySessionResponse : BaseResponse<ListLotCountsBySessionResponsePayload>
    {
    }
}
