using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.General.AppSessionService.HandleGPS
{
    /// <summary>
    /// The back office's answer to HandleGPS.
    /// </summary>
    public class HandleGPSResponse : BaseResponse<HandleGPSResponsePayload>
    {
    }
}
