using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.AppEvents.Add
{
    /// <summary>
    /// Add request sent to the back office.
    /// </summary>
    public class AddRequest : BaseRequest<AddRequestPayload>
    {
    }
}
