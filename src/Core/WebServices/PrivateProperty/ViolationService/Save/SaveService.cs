using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Save
{
    /// <summary>
    /// Save web service, posted to PrivateProperty/ViolationService/Save.
    /// </summary>
    public class SaveService : BaseService<SaveRequest>
    {
        public SaveService(SaveRequest oRequest) : base(oRequest)
        {
        }
    }
}
