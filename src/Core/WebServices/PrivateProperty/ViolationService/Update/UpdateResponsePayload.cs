using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Update
{
    /// <summary>
    /// Update answer: only the error information.
    /// </summary>
    public class UpdateResponsePayload : BaseResponsePayload
    {
    }
}
