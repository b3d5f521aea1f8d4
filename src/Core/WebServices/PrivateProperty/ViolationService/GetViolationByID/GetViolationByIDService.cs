/*
 * Binds GetViolationByIDRequest to BaseService. The constructor forwards the request, and the
 * class adds nothing else.
 */
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.GetViolationByID
{
    /// <summary>
    /// GetViolationByID web service, posted to PrivateProperty/ViolationService/GetViolationByID.
    /// </summary>
    public class GetViolationByIDService : BaseService<GetViolationByIDRequest>
    {
        public GetViolationByIDService(GetViolationByIDRequest oRequest) : base(oRequest)
        {
        }
    }
}
