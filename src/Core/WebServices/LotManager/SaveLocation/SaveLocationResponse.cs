using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveLocation
{
    /// <summary>
    /// The back office's answer to SaveLocation.
    /// </summary>
    public class SaveLocationResponse : BaseResponse<SaveLocationResponsePayload>
    {
    }
}
