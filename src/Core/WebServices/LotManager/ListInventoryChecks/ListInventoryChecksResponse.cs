using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventoryChecks
{
    /// <summary>
    /// The back office's answer to ListInventoryChecks.
    /// </summary>
    public class ListInventoryChecksResponse : BaseResponse<ListInventoryChecksResponsePayload>
    {
    }
}
