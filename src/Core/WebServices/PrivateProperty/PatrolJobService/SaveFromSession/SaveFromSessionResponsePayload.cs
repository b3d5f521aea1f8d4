using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.SaveFromSession
{
    /// <summary>
    /// SaveFromSession answer: only the error information; the assigned job reaches the device by a
    /// push.
    /// </summary>
    public class SaveFromSessionResponsePayload : BaseResponsePayload
    {
    }
}
