using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveInventoryCheck
{
    /// <summary>
    /// SaveInventoryCheck request sent to the back office.
    /// </summary>
    public class SaveInventoryCheckRequest : BaseRequest<SaveInventoryCheckRequestPayload>
    {
    }
}
