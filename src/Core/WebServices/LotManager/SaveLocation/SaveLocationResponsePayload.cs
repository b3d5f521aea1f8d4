using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveLocation
{
    /// <summary>
    /// SaveLocation answer: the error information.
    /// </summary>
    public class SaveLocationResponsePayload : BaseResponsePayload
    {
    }
}
