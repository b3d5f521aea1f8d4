using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventory
{
    /// <summary>
    /// ListInventory web service, posted to LotManager/ListInventory.
    /// </summary>
    public class ListInventoryService : BaseService<ListInventoryRequest>
    {
        public ListInventoryService(ListInventoryRequest oRequest) : base(oRequest)
        {
        }
    }
}
