using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.Common;
using System.Collections.Generic;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListDeviceConfigBySessionAndLot
{
    /// <summary>
    /// ListDeviceConfigBySessionAndLot answer: the lot's violation types, its current violations
    /// and its opportunities.
    /// </summary>
    public class ListDeviceConfigBySessionAndLotResponsePayload : BaseResponsePayload
    {
        public List<ViolationTypeDataObject> ViolationTypes { get; set; }

        public List<ViolationDataObject> Violations { get; set; }

        public List<ViolationDataObject> Opportunities { get; set; }
    }
}
