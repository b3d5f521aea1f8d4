using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.PatrolJobService.GetByID
{
    /// <summary>
    /// GetByID request: the patrol job's ID.
    /// </summary>
    public class GetByIDRequestPayload : BasePayload
    {
        public long ID { get; set; }
    }
}
