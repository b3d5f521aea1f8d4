using System;
using System.Collections.Generic;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListInventoryChecks
{
    /// <summary>
    /// One inventory check of the company with the lots it counts. ClosedDate is DateTime.MinValue
    /// while the check is open.
    /// </summary>
    public class InventoryCheckDataObject
    {
        public long ID { get; set; }

        public long CompanyID { get; set; }

        public string Description { get; set; }

        public string CreatedUsername { get; set; }

        public DateTime CreatedDate { get; set; }

        public string ClosedUsername { get; set; }

        public DateTime ClosedDate { get; set; }

        public bool IsDeleted { get; set; }

        public List<InventoryCheckLotDataObject> Lots { get; set; }
    }
}
