using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.HandleGPS
{
    /// <summary>
    /// HandleGPS web service, posted to General/AppSessionService/HandleGPS.
    /// </summary>
    public class HandleGPSService : BaseService<HandleGPSRequest>
    {
        public HandleGPSService(HandleGPSRequest oRequest) : base(oRequest)
        {
        }
    }
}
