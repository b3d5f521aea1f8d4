using System.Collections.Generic;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.SaveInventoryCheck
{
    /// <summary>
    /// SaveInventoryCheck request: a null ID creates a check, an ID updates it; a non-empty ClosedDate
    /// closes it. Dates are OTA text (DateTimeExtensions.ToOTADate).
    /// </summary>
    public class SaveInventoryCheckRequestPayload : BasePayload
    {
        public long SessionID { get; set; }

        public long? ID { get; set; }

        public string Description { get; set; }

        public string CreatedDate { get; set; }

        public string ClosedDate { get; set; }

        public bool IsDeleted { get; set; }

        public List<LotDataObject> Lots { get; set; }
    }
}
