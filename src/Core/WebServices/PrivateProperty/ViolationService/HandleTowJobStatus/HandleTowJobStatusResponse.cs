using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.HandleTowJobStatus
{
    /// <summary>
    /// The back office's answer to HandleTowJobStatus.
    /// </summary>
    public class HandleTowJobStatusResponse : BaseResponse<HandleTowJobStatusResponsePayload>
    {
    }
}
