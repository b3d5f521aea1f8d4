using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.GetViolationByID
{
    /// <summary>
    /// The back office's answer to GetViolationByID.
    /// </summary>
    public class GetViolationByIDResponse : BaseResponse<GetViolationByIDResponsePayload>
    {
    }
}
