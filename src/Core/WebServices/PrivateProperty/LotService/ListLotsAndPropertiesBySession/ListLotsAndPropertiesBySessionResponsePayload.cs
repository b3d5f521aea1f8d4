using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.Common;
using System.Collections.Generic;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListLotsAndPropertiesBySession
{
    /// <summary>
    /// ListLotsAndPropertiesBySession answer: the properties and lots the session may patrol
    /// (either list may be null).
    /// </summary>
    public class ListLotsAndPropertiesBySessionResponsePayload : BaseResponsePayload
    {
        public List<PropertyDataObject> Properties { get; set; }

        public List<LotDataObject> Lots { get; set; }
    }
}
