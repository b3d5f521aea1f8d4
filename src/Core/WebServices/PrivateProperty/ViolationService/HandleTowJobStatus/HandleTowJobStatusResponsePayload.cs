using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.HandleTowJobStatus
{
    /// <summary>
    /// HandleTowJobStatus answer: the tow job's resulting status.
    /// </summary>
    public class HandleTowJobStatusResponsePayload : BaseResponsePayload
    {
        public TowJobStatusDataObject Status { get; set; }
    }
}
