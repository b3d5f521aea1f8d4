using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.SaveFromSession
{
    /// <summary>
    /// The back office's answer to SaveFromSession.
    /// </summary>
    public class SaveFromSessionResponse : BaseResponse<SaveFromSessionResponsePayload>
    {
    }
}
