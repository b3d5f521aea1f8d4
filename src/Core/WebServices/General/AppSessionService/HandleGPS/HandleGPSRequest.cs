using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.HandleGPS
{
    /// <summary>
    /// HandleGPS request sent to the back office.
    /// </summary>
    public class HandleGPSRequest : BaseRequest<HandleGPSRequestPayload>
    {
    }
}
