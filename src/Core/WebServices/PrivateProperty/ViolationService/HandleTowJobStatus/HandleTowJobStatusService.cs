/*
 * Pairs HandleTowJobStatusRequest with BaseService. Its one constructor passes the request on, so
 * the behaviour is all inherited.
 */
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.HandleTowJobStatus
{
    /// <summary>
    /// HandleTowJobStatus web service, posted to PrivateProperty/ViolationService/HandleTowJobStatus.
    /// </summary>
    public class HandleTowJobStatusService : BaseService<HandleTowJobStatusRequest>
    {
        public HandleTowJobStatusService(HandleTowJobStatusRequest oRequest) : base(oRequest)
        {
        }
    }
}
