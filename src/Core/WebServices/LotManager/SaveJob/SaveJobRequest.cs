using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveJob
{
    /// <summary>
    /// SaveJob request sent to the back office.
    /// </summary>
    public class SaveJobRequest : BaseRequest<SaveJobRequestPayload>
    {
    }
}
