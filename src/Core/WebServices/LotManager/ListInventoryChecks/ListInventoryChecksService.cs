/*
 * Binds ListInventoryChecksRequest to BaseService. The constructor only forwards the request, and
 * the class declares nothing else of its own.
 */
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventoryChecks
{
    /// <summary>
    /// ListInventoryChecks web service, posted to LotManager/ListInventoryChecks.
    /// </summary>
    public class ListInventoryChecksService : BaseService<ListInventoryChecksRequest>
    {
        public ListInventoryChecksService(ListInventoryChecksRequest oRequest) : base(oRequest)
        {
        }
    }
}
