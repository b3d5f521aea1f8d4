using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveJob
{
    /// <summary>
    /// SaveJob answer: the error information.
    /// </summary>
    public class SaveJobResponsePayload : BaseResponsePayload
    {
    }
}
