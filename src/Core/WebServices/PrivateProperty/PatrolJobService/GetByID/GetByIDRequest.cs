using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.GetByID
{
    /// <summary>
    /// GetByID request sent to the back office.
    /// </summary>
    public class GetByIDRequest : BaseRequest<GetByIDRequestPayload>
    {
    }
}
