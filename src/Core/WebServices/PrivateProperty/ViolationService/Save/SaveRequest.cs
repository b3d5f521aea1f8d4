using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Save
{
    /// <summary>
    /// Save request sent to the back office.
    /// </summary>
    public class SaveRequest : BaseRequest<SaveRequestPayload>
    {
    }
}
