using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Update
{
    /// <summary>
    /// The back office's answer to Update.
    /// </summary>
    public class UpdateResponse : BaseResponse<UpdateResponsePayload>
    {
    }
}
