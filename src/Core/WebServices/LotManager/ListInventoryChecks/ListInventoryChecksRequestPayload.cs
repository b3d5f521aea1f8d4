using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventoryChecks
{
    /// <summary>
    /// ListInventoryChecks request: whether closed checks are listed too.
    /// </summary>
    public class ListInventoryChecksRequestPayload : BasePayload
    {
        public long SessionID { get; set; }

        public bool IncludeHistory { get; set; }
    }
}
