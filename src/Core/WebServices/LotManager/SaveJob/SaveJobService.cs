using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveJob
{
    /// <summary>
    /// SaveJob web service, posted to LotManager/SaveJob.
    /// </summary>
    public class SaveJobService : BaseService<SaveJobRequest>
    {
        public SaveJobService(SaveJobRequest oRequest) : base(oRequest)
        {
        }
    }
}
