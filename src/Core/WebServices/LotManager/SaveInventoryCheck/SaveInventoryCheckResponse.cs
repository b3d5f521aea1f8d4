using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveInventoryCheck
{
    /// <summary>
    /// The back office's answer to SaveInventoryCheck.
    /// </summary>
    public class SaveInventoryCheckResponse : BaseResponse<SaveInventoryCheckResponsePayload>
    {
    }
}
