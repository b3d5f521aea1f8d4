using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventory
{
    /// <summary>
    /// ListInventory request sent to the back office.
    /// </summary>
    public class ListInventoryRequest : BaseRequest<ListInventoryRequestPayload>
    {
    }
}
