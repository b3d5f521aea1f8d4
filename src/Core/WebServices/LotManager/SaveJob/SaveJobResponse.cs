using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveJob
{
    /// <summary>
    /// The back office's answer to SaveJob.
    /// </summary>
    public class SaveJobResponse : BaseResponse<SaveJobResponsePayload>
    {
    }
}
