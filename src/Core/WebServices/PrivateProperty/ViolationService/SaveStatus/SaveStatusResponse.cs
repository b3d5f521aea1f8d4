using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveStatus
{
    /// <summary>
    /// The back office's answer to SaveStatus.
    /// </summary>
    public class SaveStatusResponse : BaseResponse<SaveStatusResponsePayload>
    {
    }
}
