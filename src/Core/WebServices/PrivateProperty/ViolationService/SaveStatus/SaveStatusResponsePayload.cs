using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveStatus
{
    /// <summary>
    /// SaveStatus answer: only the error information.
    /// </summary>
    public class SaveStatusResponsePayload : BaseResponsePayload
    {
    }
}
