using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.AppEvents.Add
{
    /// <summary>
    /// The back office's answer to Add.
    /// </summary>
    public class AddResponse : BaseResponse<AddResponsePayload>
    {
    }
}
