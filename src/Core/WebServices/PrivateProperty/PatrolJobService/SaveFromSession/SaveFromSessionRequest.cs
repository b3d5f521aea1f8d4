using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.SaveFromSession
{
    /// <summary>
    /// SaveFromSession request sent to the back office.
    /// </summary>
    public class SaveFromSessionRequest : BaseRequest<SaveFromSessionRequestPayload>
    {
    }
}
