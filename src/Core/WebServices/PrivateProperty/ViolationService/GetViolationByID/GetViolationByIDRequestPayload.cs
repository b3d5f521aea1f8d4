using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.GetViolationByID
{
    /// <summary>
    /// GetViolationByID request: the violation's ID.
    /// </summary>
    public class GetViolationByIDRequestPayload : BasePayload
    {
        public long ID { get; set; }
    }
}
