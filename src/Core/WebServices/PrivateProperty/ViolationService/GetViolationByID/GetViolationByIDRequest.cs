using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.GetViolationByID
{
    /// <summary>
    /// GetViolationByID request sent to the back office.
    /// </summary>
    public class GetViolationByIDRequest : BaseRequest<GetViolationByIDRequestPayload>
    {
    }
}
