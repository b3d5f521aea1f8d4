using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.HandleGPS
{
    /// <summary>
    /// HandleGPS answer: the error information.
    /// </summary>
    public class HandleGPSResponsePayload : BaseResponsePayload
    {
    }
}
