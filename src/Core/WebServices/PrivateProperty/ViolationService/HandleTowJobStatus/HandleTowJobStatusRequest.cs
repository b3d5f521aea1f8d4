using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.HandleTowJobStatus
{
    /// <summary>
    /// HandleTowJobStatus request sent to the back office.
    /// </summary>
    public class HandleTowJobStatusRequest : BaseRequest<HandleTowJobStatusRequestPayload>
    {
    }
}
