using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.GetByID
{
    /// <summary>
    /// The back office's answer to GetByID.
    /// </summary>
    public class GetByIDResponse : BaseResponse<GetByIDResponsePayload>
    {
    }
}
