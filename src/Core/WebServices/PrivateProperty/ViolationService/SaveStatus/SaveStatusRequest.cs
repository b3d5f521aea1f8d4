using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveStatus
{
    /// <summary>
    /// SaveStatus request sent to the back office.
    /// </summary>
    public class SaveStatusRequest : BaseRequest<SaveStatusRequestPayload>
    {
    }
}
