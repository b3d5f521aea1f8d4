using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveLocation
{
    /// <summary>
    /// SaveLocation request sent to the back office.
    /// </summary>
    public class SaveLocationRequest : BaseRequest<SaveLocationRequestPayload>
    {
    }
}
