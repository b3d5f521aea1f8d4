using System.Collections.Generic;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventoryChecks
{
    /// <summary>
    /// ListInventoryChecks answer: the error information and the company's inventory checks.
    /// </summary>
    public class ListInventoryChecksResponsePayload : BaseResponsePayload
    {
        public List<InventoryCheckDataObject> InventoryChecks { get; set; }
    }
}
