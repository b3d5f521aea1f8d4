using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListLotsAndPropertiesBySession
{
    /// <summary>
    /// The back office's answer to ListLotsAndPropertiesBySession.
    /// </summary>
    public class ListLotsAndPropertiesBySessionResponse : BaseResponse<ListLotsAndPropertiesBySessionResponsePayload>
    {
    }
}
