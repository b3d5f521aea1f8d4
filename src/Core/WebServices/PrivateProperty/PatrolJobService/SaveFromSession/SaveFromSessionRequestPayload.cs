using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.SaveFromSession
{
    /// <summary>
    /// SaveFromSession request: the driver of the session asks to patrol the company lot.
    /// </summary>
    public class SaveFromSessionRequestPayload : BasePayload
    {
        public long sessionID { get; set; }

        public long companyLotID { get; set; }
    }
}
