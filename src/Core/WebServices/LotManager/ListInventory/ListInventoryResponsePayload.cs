using System.Collections.Generic;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventory
{
    /// <summary>
    /// ListInventory answer: the error information, the pending storage jobs and the active ones.
    /// </summary>
    public class ListInventoryResponsePayload : BaseResponsePayload
    {
        public List<StorageJobDataObject> PendingJobs { get; set; }

        public List<StorageJobDataObject> ActiveJobs { get; set; }
    }
}
