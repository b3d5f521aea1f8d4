using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventory
{
    /// <summary>
    /// The back office's answer to ListInventory.
    /// </summary>
    public class ListInventoryResponse : BaseResponse<ListInventoryResponsePayload>
    {
    }
}
