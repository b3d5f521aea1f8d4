using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveLocation
{
    /// <summary>
    /// SaveLocation web service, posted to LotManager/SaveLocation.
    /// </summary>
    public class SaveLocationService : BaseService<SaveLocationRequest>
    {
        public SaveLocationService(SaveLocationRequest oRequest) : base(oRequest)
        {
        }
    }
}
