using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.AppEvents.Add
{
    /// <summary>
    /// Add answer: the error information.
    /// </summary>
    public class AddResponsePayload : BaseResponsePayload
    {
    }
}
