using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Update
{
    /// <summary>
    /// Update web service, posted to PrivateProperty/ViolationService/Update.
    /// </summary>
    public class UpdateService : BaseService<UpdateRequest>
    {
        public UpdateService(UpdateRequest oRequest) : base(oRequest)
        {
        }
    }
}
