using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventoryChecks
{
    /// <summary>
    /// ListInventoryChecks request sent to the back office.
    /// </summary>
    public class ListInventoryChecksRequest : BaseRequest<ListInventoryChecksRequestPayload>
    {
    }
}
