using QuameFen.Shared.Core.WebServices.Common;
using System.Collections.Generic;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.Save
{
    /// <summary>
    /// Save answer: the saved violation's status (containing "DISALLOWED" when a rule refused it)
    /// and the lines to show the driver, the first one giving the reason of a refusal.
    /// </summary>
    public class SaveResponsePayload : BaseResponsePayload
    {
        public SaveContextDataObject Context { get; set; }

        public List<string> Display { get; set; }
    }
}
