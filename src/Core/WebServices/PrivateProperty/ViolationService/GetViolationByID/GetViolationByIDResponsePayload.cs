using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.Common;
using System.Collections.Generic;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.GetViolationByID
{
    /// <summary>
    /// GetViolationByID answer: the violation (a deleted one flagged isDeleted), or an empty list
    /// when the ID is unknown.
    /// </summary>
    public class GetViolationByIDResponsePayload : BaseResponsePayload
    {
        public List<ViolationDataObject> Violations { get; set; }
    }
}
