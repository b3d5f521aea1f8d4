using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.SaveStatus
{
    /// <summary>
    /// SaveStatus web service, posted to PrivateProperty/PatrolJobService/SaveStatus.
    /// </summary>
    public class SaveStatusService : BaseService<SaveStatusRequest>
    {
        public SaveStatusService(SaveStatusRequest oRequest) : base(oRequest)
        {
        }
    }
}
