using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Save
{
    /// <summary>
    /// The back office's answer to Save.
    /// </summary>
    public class SaveResponse : BaseResponse<SaveResponsePayload>
    {
    }
}
