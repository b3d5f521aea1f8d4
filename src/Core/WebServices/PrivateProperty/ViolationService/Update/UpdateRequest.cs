using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Update
{
    /// <summary>
    /// Update request sent to the back office.
    /// </summary>
    public class UpdateRequest : BaseRequest<UpdateRequestPayload>
    {
    }
}
